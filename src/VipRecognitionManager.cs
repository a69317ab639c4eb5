/*
 * Treats a player whose total purchases are over 90 as a whale.
 */
using UnityEngine;
using Prime31;




public class VipRecognitionManager {
	
	public static bool PlayerIsWhale {
		get {
			if (App.Player.TotalPurchase > 90) {
				return true;
			}
			return false;
		}
	}
}
