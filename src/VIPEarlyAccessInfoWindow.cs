/*
 * Each time the window is enabled, it sizes the machine sprite and the optional logo to
 * pixel-perfect size and shows the required VIP level.
 */
using UnityEngine;

public class VIPEarlyAccessInfoWindow : ConnectionlessPopupSingleton<VIPEarlyAccessInfoWindow>
{
	public UISprite borderColor;
	public UISprite machineSprite;
	public UISprite logoSprite;
	public UILabel vipRequirementLabel;
	
	void OnEnable()
	{
		machineSprite.MakePixelPerfect();
		
		if (logoSprite)
		{
			logoSprite.MakePixelPerfect();
		}
		
		vipRequirementLabel.text = MachineVIPEarlyUnlock.vipLevelRequired.ToString();
	}
}
