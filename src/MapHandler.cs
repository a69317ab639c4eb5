using UnityEngine;

// The level map: one marker per player level, shown up to the player's level.
public class MapHandler : MonoSingleton<MapHandler> {
    public GameObject[] levelMarkers;

    public void HandleHackedLevelUp() {
        for (int i = 0; i < levelMarkers.Length; i++)
            NGUITools.SetActive(levelMarkers[i], i < App.Player.level);
    }
}
