/*
 * Button for jumping to another stage. SetupButton stores the target index and loads its icon, and
 * the NGUI OnClick handler asks StageHandler to show that stage.
 */
using UnityEngine;

public class NextStageButton : MonoBehaviour {

    public int toStageIndex;

    public UITexture icon;

    /// <summary>
    /// 去指定关卡
    /// </summary>
    /// <param name="stageIndex"></param>
    public void SetupButton(int stageIndex)
    {
        toStageIndex = stageIndex;
        LoadTexture(stageIndex);
    }


    void OnClick()
    {
        UnityEngine.Debug.Log("Go to next stage ("+ toStageIndex + ")");
        StageHandler.Instance.ShowStage(toStageIndex, true);
    }

    /// <summary>
    /// 贴图显示
    /// </summary>
    /// <param name="stageIndex"></param>
    private void LoadTexture(int stageIndex)
    {
        // For example, game "Foo" and stage 3 give "atlas/Foo/GameLogos/stage3". If the load
        // fails, an error is logged and the icon keeps its current texture.
        string path = "atlas/" + SlotsApp.getGame()+"/GameLogos/stage"+stageIndex;
        Texture texture = null;
        texture = Resources.Load(path) as Texture;

        if (texture != null)
        {
            icon.mainTexture = texture;
        }
        else
            UnityEngine.Debug.LogError(path + " faild to load.");
    }
}
