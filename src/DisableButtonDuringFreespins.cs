using UnityEngine;

/**
 * A button script to give UIButton some more functionality.
 * This component can toggle the button's disabled state based on many game factors.
 */
[RequireComponent ( typeof (UIButton))]
public class DisableButtonDuringFreespins : MonoBehaviour 
{
	/** The object's UIButton */
	private UIButton button;
	
	private void Awake()
	{
		button = gameObject.GetComponent<UIButton>();
		NotificationCenter.DefaultCenter.AddObserver(this, "OnFreeSpinsStart");
		NotificationCenter.DefaultCenter.AddObserver(this, "OnFreeSpinsEnd");
	}
	
	private void OnEnable()
	{
		SlotsEngine engine = MonoSingletonSelfGenerating<SlotsEngine>.Instance;
		
		if(engine.machine.NextToken() == SlotMachine.SpinType.FREESPIN)
		{
			button.isEnabled = false;
		}
		else
		{
			button.isEnabled = true;
		}
	}
	
	/** Occurs when freespins have begun */
	private void OnFreeSpinsStart()
	{
		button.isEnabled = false;
	}
	
	/** Occurs when freespins are complete */
	private void OnFreeSpinsEnd()
	{
		//set back to default
		button.isEnabled = true;
	}
				
}
