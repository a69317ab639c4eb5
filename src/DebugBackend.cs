/*
 * While activate is set, draws an immediate-mode box each frame showing the current game and
 * whether the server is reachable. Its Close button clears activate, which hides the box.
 */
using UnityEngine;

public class DebugBackend : MonoBehaviour {
    public bool activate;

    void OnGUI() {
        if (!activate) {
            return;
        }
        GUILayout.BeginVertical();
        GUILayout.Box("Game: " + SlotsApp.getGame().ToString());
        GUILayout.Box("Server reachable: " + App.ApiRequester.Reachable());
        if (GUILayout.Button("Close", GUILayout.Width(88), GUILayout.Height(33))) {
            activate = false;
        }
        GUILayout.EndVertical();
    }
}
