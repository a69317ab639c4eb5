using UnityEngine;

/**
 * A button script to give UIButton some more functionality.
 * This component can toggle the button's disabled state based on many game factors.
 */
public class DisableColliderDuringSpins : MonoBehaviour 
{
	/** Whether or not to disable the button during spins */
	public bool disableDuringSpins = true;
	/** whether or not to disable during freespins */
	public bool disableDuringFreeSpins = false;
	/** Whether or not to disable during PowerUp Freespin */
	public bool disableDuringFreePowerUpActive = false;	
	/** Whether or not to disable during autospins */
	public bool disableDuringAutoSpins = false;

	/** The object's collider */
	private Collider mCollider;
	
	private void Awake()
	{
		mCollider = transform.GetComponent<Collider>();
		if(disableDuringSpins)
		{
			NotificationCenter.DefaultCenter.AddObserver(this, "OnSpinStarted");
			NotificationCenter.DefaultCenter.AddObserver(this, "OnSpinEnded");
		}
		if(disableDuringFreeSpins)
		{
			NotificationCenter.DefaultCenter.AddObserver(this, "OnFreeSpinsStart");
			NotificationCenter.DefaultCenter.AddObserver(this, "OnFreeSpinsEnd");
		}
		if(disableDuringFreePowerUpActive)
		{
			NotificationCenter.DefaultCenter.AddObserver(this, "OnPowerUpActivated");
			NotificationCenter.DefaultCenter.AddObserver(this, "OnPowerUpStopped");		
		}
		if(disableDuringAutoSpins)
		{
			NotificationCenter.DefaultCenter.AddObserver(this, "OnAutoSpinStart");
			NotificationCenter.DefaultCenter.AddObserver(this, "OnAutoSpinEnd");
		}
	}
	
	private void OnEnable()
	{
		CheckStatus();
	}
	
	private void CheckStatus()
	{
		if(Game.currentScene==Game.GameScenes.game)
		{
			mCollider.enabled = !(ShouldIDisableNow());
		}
	}
	
	private bool ShouldIDisableNow()
	{		
		if (SlotsApp.getGame() != GlobalGameNames.GameNames.TAR && MonoSingleton<UITutorialManager>.Instance.IsFocused)
		{
			return false;
		}
		
		//Check wins as well
		if(disableDuringSpins && ReelsManager.Instance.GetSpinState() != ReelsManager.SpinState.NONE)
		{
			return true;
		}
		
		if(disableDuringFreeSpins && (MonoSingletonSelfGenerating<SlotsEngine>.Instance.machine.NextToken() == SlotMachine.SpinType.FREESPIN || MonoSingletonSelfGenerating<SlotsEngine>.Instance.machine.NextToken() == SlotMachine.SpinType.RESPIN))
		{
			return true;
		}
		
		if(disableDuringAutoSpins && MonoSingletonSelfGenerating<SlotsEngine>.Instance.HasState(SlotsEngine.State.AUTOSPIN))
		{
			return true;			
		}
		return false;		
	}
	
		
	/** Occurs when the next spin has started */
	private void OnSpinStarted()
	{
		if(disableDuringSpins)
		{
			mCollider.enabled = false;
		}
	}
			
	/** Occurs when the next spin has ended */
	private void OnSpinEnded()
	{
		CheckStatus();
	}
	
		/** Occurs when freespins have begun */
	private void OnFreeSpinsStart()
	{
		if(disableDuringFreeSpins)
		{
			mCollider.enabled = false;
		}
	}
	
	/** Occurs when freespins are complete */
	private void OnFreeSpinsEnd()
	{
		CheckStatus();
	}
	
	/** Occurs when autospins have begun */
	private void OnAutoSpinStart()
	{
		if(disableDuringAutoSpins)
		{
			mCollider.enabled = false;
		}
	}
	
	/** Occurs when autospins are complete */
	private void OnAutoSpinEnd()
	{
		CheckStatus();
	}
	
	/** Occurs when a power up has activated */
	private void OnPowerUpActivated()
	{
		if(disableDuringFreePowerUpActive)
		{
			mCollider.enabled = false;
		}
	}
	
	/** Occurs when a power up has completed */
	private void OnPowerUpStopped()
	{
		//Back to Default
		CheckStatus();
	}	
}
