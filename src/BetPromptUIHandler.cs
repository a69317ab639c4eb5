using UnityEngine;

public class BetPromptUIHandler : MonoBehaviour {

    public GameObject[] go;
    public GameObject BetPanelInstance;

    private bool hasTouchedChildObjects = false;

    private GameObject BetButtonGO;

    private BetPrompt betPrompt;
    private bool isInstantiated = false;

    private UnityEngine.Component[] colorThemeComponents = new UnityEngine.Component[0];
    private UnityEngine.Component[] betPanelColorThemeComp = new UnityEngine.Component[0];

    /// <summary>
    /// While the prompt is open, the scene's bet button sits on layer 20; closing the prompt puts
    /// it and its children back on 16.
    /// </summary>
    private int MonolithLayer = 20;
    private int NGUILayer = 16;

    // Use this for initialization
    void Start() {
        betPrompt = GetComponent<BetPrompt>();

        colorThemeComponents = GetComponentsInChildren(typeof(SetColorFromMachineTheme));

        GetClonedBetButton();

        isInstantiated = true;
    }

    /// <summary>
    /// Stops Update from closing the prompt again after an outside touch has started closing it;
    /// cleared on every enable.
    /// </summary>
    private bool destroying = false;
    void OnEnable() {
        destroying = false;
        // On the first activation this runs before Start, while both colour-theme arrays are still
        // empty.
        RefreshColorTheme();
        EnableBetPanelClone();
        
    }

    // Update is called once per frame
    void Update() {
        if (destroying) return;

        //Clicking anywhere outside this panel disables this panel
        ProcessInputMobile();

    }

    void ProcessInputMobile() {
        // Only touches are checked, so a mouse click outside does not close the prompt.
        if (Input.touchCount > 0) {
            hasTouchedChildObjects = false;

            GameObject hoverObj = UICamera.hoveredObject;

            foreach (GameObject objTouched in go) {
                if (objTouched != null && go != null && hoverObj == objTouched) {
                    hasTouchedChildObjects = true;
                }
            }

            // Any touch whose hovered object is not listed in go closes the prompt.
            if (!hasTouchedChildObjects) {
                destroying = true;
                DestroyBetPanelClone();
                ClosePrompt();
            }
        }
    }

    /// <summary>
    /// Closes the prompt box view.
    /// </summary>
    public void ClosePrompt() {
        DestroyBetPanelClone();
        NGUITools.SetActive(this.gameObject, false);
        //Sets the layer of the bet button back to default layer
        SetLayerForBetBtn();
    }

    /// <summary>
    /// Destroys the bet panel clone.
    /// </summary>
    public void DestroyBetPanelClone() {
        // The clone is only deactivated, not destroyed; EnableBetPanelClone shows the same object
        // again.
        NGUITools.SetActive(BetPanelInstance, false);
    }

    /// <summary>
    /// Enables the bet panel clone.
    /// </summary>
    private void EnableBetPanelClone() {
        // False on the first enable, since OnEnable precedes Start; GetClonedBetButton sets the
        // lowest bet in that case.
        if (isInstantiated) {
            //sets bet to lowest state when instantiated
            betPrompt.SetLowestBetOption();
            NGUITools.SetLayer(BetButtonGO, MonolithLayer);
        }

        if (BetPanelInstance) {
            NGUITools.SetActive(BetPanelInstance, true);

            foreach (SetColorFromMachineTheme item in betPanelColorThemeComp) {
                item.SetColor();
            }
           
        }
    }

    /// <summary>
    /// Gets the cloned prefab instance to put as background for bet button.
    /// </summary>
    private void GetClonedBetButton() {
        //Sets the lowest bet whenever the prompt is active
        betPrompt.SetLowestBetOption();
        BetButtonGO = GameObject.FindGameObjectWithTag("BetButton");
        // NGUITools.AddChild instantiates a copy under BetPanelInstance; the scene's own button
        // stays where it is.
        NGUITools.AddChild(BetPanelInstance, BetButtonGO);

        betPanelColorThemeComp = BetPanelInstance.GetComponentsInChildren(typeof(SetColorFromMachineTheme));
        
        // The scene's bet button, not the copy, is moved to the prompt's layer.
        NGUITools.SetLayer(BetButtonGO, MonolithLayer);
        
    }

    /// <summary>
    /// Sets the layer for bet button. Need to use recursive method because NGUI sets an object's layer based on its parent 
    /// and it can't find the layer of this bet button
    /// </summary>
    private void SetLayerForBetBtn() {
        if (BetButtonGO) {
            RecursiveSetLayer(BetButtonGO.transform);
        }
        else {
            BetButtonGO = GameObject.FindGameObjectWithTag("BetButton");
            RecursiveSetLayer(BetButtonGO.transform);
        }
    }

    void RecursiveSetLayer(Transform root) {
        root.gameObject.layer = NGUILayer;
        foreach (Transform child in root) {
            RecursiveSetLayer(child);
        }
    }

    private void RefreshColorTheme() {
        foreach (SetColorFromMachineTheme theme in colorThemeComponents) {
            theme.SetColor();
        }
    }
}
