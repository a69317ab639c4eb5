/*
 * Shows whether the engine's selected bet is at or above Game.GetAverageBet. It checks on Awake
 * and on each OnBetSelectionChange notification, then slides the bar in.
 */
using UnityEngine;

public class AverageBetBar : MonoBehaviour {

	public UILabel aboveAverage;
	public UILabel belowAverage;
	public UISprite[] checkmarks;
	public UISprite[] downChevrons;
	public TweenPosition tweenBar;
	float timeToShowBar = 3.5f;
	
	void Awake () {
		NotificationCenter.DefaultCenter.AddObserver(this, "OnBetSelectionChange");
		setUI((MonoSingletonSelfGenerating<SlotsEngine>.Instance.betLevelSelection >= Game.GetAverageBet()));
	}
	
	void OnBetSelectionChange () {
		setUI((MonoSingletonSelfGenerating<SlotsEngine>.Instance.betLevelSelection >= Game.GetAverageBet()));
	}
	
	void setUI (bool above) {
		aboveAverage.enabled = above;
		for(int i = 0; i < checkmarks.Length; i++) {
			checkmarks[i].enabled = above;
		}
		belowAverage.enabled = !(above);
		for(int i = 0; i < downChevrons.Length; i++) {
			downChevrons[i].enabled = !(above);
		}
		// Play(false) brings the bar in and doTweenOut's Play(true) takes it away. Cancelling
		// first restarts the 3.5 second timer, so repeated bet changes keep the bar showing.
		tweenBar.Play(false);
		CancelInvoke("doTweenOut");
		Invoke("doTweenOut",timeToShowBar);
	}
	
	public void doTweenOut () {
		tweenBar.Play(true);
	}
}
