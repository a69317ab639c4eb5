/*
 * A level-up popup. SetInfo fills the level and reward labels, and ShowLevelUp queues the object
 * with WindowsManager. Each enable shakes the shaker and plays the level-up sound after 0.35
 * seconds.
 */
using UnityEngine;
using System.Collections;

public class LevelUpEffect : MonoBehaviour
{
	public UILabel oldLevel;
	public UILabel newLevel;
	public UILabel reward;
	
	public shake shaker;
	
	public TweenAlpha blackBar;
	
	void OnEnable()
	{
		StartCoroutine(DoEffect());
		// Clears any PlaySound still pending from an earlier enable, so each showing plays the
		// sound once.
		CancelInvoke();
		Invoke("PlaySound",.35f);
	}
	
	public void ShowLevelUp()
	{
		WindowsManager.Instance.AddToQueue(gameObject);
	}
	
	public void CloseWindow()
	{
		NGUITools.SetActive(gameObject, false);
	}
	
	public void SetInfo(int oldLvl, int newLvl, int rewardAmount)
	{
		if(null != oldLevel)
			oldLevel.text = oldLvl.ToString();		
		newLevel.text = newLvl.ToString();
		reward.text = "+" + rewardAmount.ToString();
	}
	
	public IEnumerator DoEffect()
	{
		if(null != shaker)
			shaker.Shake();				
		if(null != blackBar)
		{
			yield return new WaitForSeconds(blackBar.duration + blackBar.delay);
		}
	}
	
	void PlaySound () {
		Debug.Log("PlaySound");
		MonoSingleton<SlotsSounds>.Instance.PlaySound(MonoSingleton<SlotsSounds>.Instance.rewards.levelUp);
	}
}
