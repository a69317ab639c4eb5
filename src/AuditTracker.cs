/*
 * While activate is set, records each frame-to-frame change in the player's credits with the time
 * and the old and new amounts. It shows the list on screen, where Close turns recording off.
 */
using System.Collections.Generic;
using UnityEngine;

public class AuditTracker : MonoBehaviour {
    public bool activate;

    private readonly List<string> entries = new List<string>();
    private decimal lastCredits;
    private bool tracking;

    void Update() {
        if (!activate) {
            tracking = false;
            return;
        }
        decimal credits = App.Player.credits;
        // The first frame after activation only takes a baseline, so changes made while inactive
        // are not logged.
        if (tracking && credits != lastCredits) {
            entries.Add(Time.time.ToString("0.00") + "s credits " + lastCredits.ToString(Game.numberFormatInt) + " -> " + credits.ToString(Game.numberFormatInt));
        }
        lastCredits = credits;
        tracking = true;
    }

    void OnGUI() {
        if (!activate) {
            return;
        }
        GUILayout.BeginVertical();
        foreach (string entry in entries) {
            GUILayout.Box(entry);
        }
        if (GUILayout.Button("Close", GUILayout.Width(88), GUILayout.Height(33))) {
            activate = false;
        }
        GUILayout.EndVertical();
    }
}
