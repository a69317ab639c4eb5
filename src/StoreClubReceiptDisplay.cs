/*
 * Shows the club points a purchase earned as a label counting up after a delay, and hides itself
 * when the collect button is clicked. When it stands alone rather than inside a larger window, it
 * also registers with the store window manager.
 */
using UnityEngine;

public class StoreClubReceiptDisplay : MonoBehaviour {
	[SerializeField] private TickUpLabel clubPointsAmount;
	[SerializeField] private UIButton collectButton;
	[SerializeField] private bool isComponentOfGreaterWindow;
	[SerializeField] private float countUpDelay = 1.0f; // allows time for particle effect to arrive

	void Awake()
	{
		UIEventListener.Get(collectButton.gameObject).onClick += onCollectButtonClicked;
	}

	private void onCollectButtonClicked(GameObject sender)
	{
		// disable
		NGUITools.SetActive(gameObject, false);
	}

	public void ShowPointsGained(int clubPoints)
	{
		// count up to new total points

		clubPointsAmount.TickTo(clubPoints, 0, "#,##0", countUpDelay, TickUpLabel.TickOptions.TickUpOnly);
		if (!isComponentOfGreaterWindow)
			StoreWindowManager.Instance.Add(gameObject);
	}
}
