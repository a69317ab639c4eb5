/*
 * Draws a full-screen IMGUI table of per-level play statistics read from PlayerPrefs, with one
 * column per statistic and one row per level of the LevelManager found in Start. Each OnGUI pass
 * re-reads the stored totals and fills totalSpent and totalWon, and the later percentage columns
 * divide by those arrays, so the column order inside OnGUI matters. The X button deactivates the
 * object, while CloseWindow passes OnDoubleClick up the hierarchy.
 */
using UnityEngine;

public class DebugStats : MonoBehaviour
{
    public GUISkin guiSkin;
    private Vector2 scrollPosition;
    private LevelManager levelManager;

    /// <summary>
    /// Per-level caches indexed like levelManager.levels; they are allocated in Start only when a
    /// LevelManager exists, and rewritten on every OnGUI pass.
    /// </summary>
    private float[] totalWon;
    private float[] totalSpent;

    private Vector2 windowSize = new Vector2(Screen.width, Screen.height);

    public void Start()
    {
    
        levelManager = FindObjectOfType(typeof(LevelManager)) as LevelManager;
       
        if (levelManager != null)
        {
            totalWon = new float[levelManager.levels.Length];
            totalSpent = new float[levelManager.levels.Length];
        }
    }

    public void OnGUI()
    {
        // Re-read every pass so the area follows changes to the screen size.
        windowSize = new Vector2(Screen.width, Screen.height);
        GUI.skin = guiSkin;
        GUILayout.BeginArea(new Rect(0, 0, windowSize.x, windowSize.y));
        GUILayout.BeginHorizontal(GUILayout.Width(windowSize.x));

        scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(windowSize.x), GUILayout.Height(windowSize.y));
        if (GUILayout.Button("X", GUILayout.Width(44), GUILayout.Height(33)))
        {
            // Only deactivates the object, so the fields, including the scroll position, survive
            // until it is shown again.
            NGUITools.SetActive(gameObject, false);
        }

        // Without a LevelManager the arrays were never allocated, so only this message is drawn.
        if (levelManager == null)
        {
            GUILayout.Box("No levelmanager found");
        }
        else
        {
            GUILayout.BeginHorizontal();
            GUILayout.BeginVertical();
            GUILayout.Box("Level");
            for (int i = 0; i < levelManager.levels.Length; i++)
            {
                GUILayout.Box(levelManager.levels[i].levelName);
            }
            GUILayout.EndVertical();
            GUILayout.BeginVertical();
            GUILayout.Box("Spins");
            for (int i = 0; i < levelManager.levels.Length; i++)
            {
                // Each key is the stat name plus the level name; a key that was never written
                // reads as 0.
                GUILayout.Box(PlayerPrefs.GetInt("totalSpins_" + levelManager.levels[i].levelName).ToString("n0"));
            }
            GUILayout.EndVertical();

            GUILayout.BeginVertical();
            GUILayout.Box("Total Spent");
            for (int i = 0; i < levelManager.levels.Length; i++)
            {
                // This column must run before the percentage columns, which divide by the
                // totalSpent[i] filled here.
                totalSpent[i] = PlayerPrefs.GetFloat("totalSpent_" + levelManager.levels[i].levelName);
                GUILayout.Box(totalSpent[i].ToString(Game.numberFormatInt));
            }
            GUILayout.EndVertical();

            GUILayout.BeginVertical();
            GUILayout.Box("Total Won");
            for (int i = 0; i < levelManager.levels.Length; i++)
            {
                float baseWin = PlayerPrefs.GetFloat("totalWon_" + levelManager.levels[i].levelName, 0f);
                float freespinWin = PlayerPrefs.GetFloat("totalWonFreeSpins_" + levelManager.levels[i].levelName, 0f);
                float miniGameWin = PlayerPrefs.GetFloat("totalWonMiniGame_" + levelManager.levels[i].levelName, 0f);
                // Sum of base, free-spin and mini-game wins, e.g. 600 + 250 + 100 = 950, which the
                // RTP Total column reuses.
                totalWon[i] = baseWin + freespinWin + miniGameWin;

                GUILayout.Box((totalWon[i]).ToString(Game.numberFormatInt));
            }
            GUILayout.EndVertical();

            // show much we win on regular spins
            GUILayout.BeginVertical();
            GUILayout.Box("Spin Wins");
            for (int i = 0; i < levelManager.levels.Length; i++)
            {
                float RTP = 0;
                // A level with nothing spent shows 0 rather than dividing by zero; e.g. 500 won
                // over 1000 spent gives 50, shown as "50%" by the ##0.# format.
                if (totalSpent[i] > 0)
                {
                    RTP = (PlayerPrefs.GetFloat("totalWon_" + levelManager.levels[i].levelName)) / totalSpent[i] * 100;
                }
                GUILayout.Box(RTP.ToString("##0.#") + "%");
            }
            GUILayout.EndVertical();

            // how much do you get on free spins?
            GUILayout.BeginVertical();
            GUILayout.Box("Free Spins");
            for (int i = 0; i < levelManager.levels.Length; i++)
            {
                float RTP = 0;
                if (totalSpent[i] > 0)
                {
                    RTP = (PlayerPrefs.GetFloat("totalWonFreeSpins_" + levelManager.levels[i].levelName)) / totalSpent[i] * 100;
                }
                GUILayout.Box(RTP.ToString("##0.#") + "%");
            }
            GUILayout.EndVertical();

            // minigame
            GUILayout.BeginVertical();
            GUILayout.Box("Mini game");
            for (int i = 0; i < levelManager.levels.Length; i++)
            {
                // Shown in brackets before the rate, e.g. "(12) 8.5%".
                int miniGamesPlayed = PlayerPrefs.GetInt("totalPlaysMiniGame_" + levelManager.levels[i].levelName);

                float RTP = 0;
                if (totalSpent[i] > 0)
                {
                    RTP = (PlayerPrefs.GetFloat("totalWonMiniGame_" + levelManager.levels[i].levelName)) / totalSpent[i] * 100;
                }
                GUILayout.Box("(" + miniGamesPlayed.ToString("n0") + ") " + RTP.ToString("##0.#") + "%");
            }
            GUILayout.EndVertical();

            // total rtp
            GUILayout.BeginVertical();
            GUILayout.Box("RTP Total");
            for (int i = 0; i < levelManager.levels.Length; i++)
            {
                float RTP = 0;
                if (totalSpent[i] > 0)
                {
                    // Uses the summed totalWon from the Total Won column, e.g. 950 / 1000 * 100 =
                    // 95%.
                    RTP = (totalWon[i]) / totalSpent[i] * 100;
                }
                GUILayout.Box(RTP.ToString("##0.#") + "%");
            }
            GUILayout.EndVertical();

            GUILayout.EndHorizontal();
        }
        GUILayout.EndScrollView();
        GUILayout.EndHorizontal();
        GUILayout.EndArea();
    }

    /** Close the debug statistics popup when the user double clicks on it*/
    public void CloseWindow()
    {
        // SendMessageUpwards calls OnDoubleClick on this object's components and on those of every
        // ancestor.
        SendMessageUpwards("OnDoubleClick");
    }

}
