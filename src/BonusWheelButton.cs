/*
 * Shows the bonus wheel's spin count and timer and opens the wheel window on click. The plus
 * button asks for the store first. While enabled, it polls the timer every second and updates the
 * count on each BonusWheelUpdateUI event from the manager.
 */
using UnityEngine;
using Com.EpixCode.Util.Events.EpixEvents;

public class BonusWheelButton : MonoBehaviour
{
	public UILabel countLabel;
	public UILabel timerLabel;
	public GameObject button;
	public GameObject plusButton;

	bool isRegistered = false;

	void OnEnable()
	{
		Register();
		// A random first delay of 0.05 to 0.3 seconds spreads out the polling of several buttons.
		InvokeRepeating("SlowUpdate", Random.Range(0.05f, 0.3f), 1f);
	}
	
	void OnDisable()
	{
		// Unregistering needs the manager's gameObject, so nothing is undone when the manager is
		// gone.
		if(BonusWheelManager.Instance == null) return;
		
		UnRegister();
		CancelInvoke("SlowUpdate");
	}

	bool firstUpdate = false;

	void SlowUpdate()
	{
		if(timerLabel == null)
			return;

		SetTimerLabel(BonusWheelManager.Instance.TimerMessage);

		// The first tick fills the count, so the label shows a value without waiting for an event.
		if(firstUpdate == false)
		{
			firstUpdate = true;
			UpdateNumberOfSpins(null);
		}
	}

	public void SetTimerLabel(string message)
	{
		timerLabel.text = message;
	}
	
	void Register()
	{		
		// Keeps repeated enables from adding the click and event handlers twice.
		if(isRegistered)
			return;			
		
		isRegistered = true;
		
		UIEventListener.Get(button).onClick += ButtonClicked;
		UIEventListener.Get(plusButton).onClick += PlusButtonClicked;

		EventExtension.AddEventListener(gameObject, "BonusWheelUpdateUI", BonusWheelManager.Instance.gameObject, UpdateNumberOfSpins, 1);
	}
	
	void UnRegister()
	{
		isRegistered = false;
		
		UIEventListener.Get(button).onClick -= ButtonClicked;
		UIEventListener.Get(plusButton).onClick -= PlusButtonClicked;

		EventExtension.RemoveEventListener(gameObject, "BonusWheelUpdateUI", BonusWheelManager.Instance.gameObject, UpdateNumberOfSpins);
	}
	
	void UpdateNumberOfSpins(IEventObject ieObject)
	{
		UpdateSpinCountLabel(BonusWheelManager.Instance.NumberOfSpins);
	}

	void UpdateSpinCountLabel(int count)
	{
		countLabel.text = count.ToString();
	}

	void ButtonClicked(GameObject sender)
	{
		BonusWheelManager.Instance.QueShowWindow(true);
	}

	void PlusButtonClicked(GameObject sender)
	{
		BonusWheelManager.Instance.openStoreFirst = true;
		BonusWheelManager.Instance.QueShowWindow(true);
	}
}
