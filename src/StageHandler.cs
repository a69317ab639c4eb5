/*
 * Activates the stage at stageIndex and, when hideOthers is set, deactivates every other stage; an
 * index out of range activates none.
 */
using UnityEngine;

public class StageHandler : MonoSingleton<StageHandler> {
    public GameObject[] stages;

    public void ShowStage(int stageIndex, bool hideOthers) {
        for (int i = 0; i < stages.Length; i++) {
            if (i == stageIndex)
                NGUITools.SetActive(stages[i], true);
            else if (hideOthers)
                NGUITools.SetActive(stages[i], false);
        }
    }
}
