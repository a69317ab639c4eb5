/*
 * Turns the tournament winnings panel and mode UI on or off on request; leaving hides the game
 * root, shows the menu root and records the main menu as the scene.
 */
using UnityEngine;

// Switches between the lobby and a tournament's game screen.
public class TournamentManager : MonoSingleton<TournamentManager> {
    public GameObject winningsPanel;
    public GameObject tournamentModeUI;
    public GameObject menuRoot;
    public GameObject gameRoot;

    public void ShowTournamentWinnings(bool show) {
        NGUITools.SetActive(winningsPanel, show);
    }

    public void ShowTournamentMode(bool show) {
        NGUITools.SetActive(tournamentModeUI, show);
    }

    public void ExitToMenu() {
        NGUITools.SetActive(gameRoot, false);
        NGUITools.SetActive(menuRoot, true);
        // Set last, once the menu is already showing.
        Game.currentScene = Game.GameScenes.mainMenu;
    }
}
