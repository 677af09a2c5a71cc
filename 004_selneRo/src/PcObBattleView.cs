/*
 * Drives the observer's view-options bar: two mutually exclusive camera-mode checks (automatic
 * follow or hand control), a toggle for the battle fog, and a popup that picks which team the
 * observer watches. Awake pulls the button and sprite references from the XDataPcObBattleView on
 * the same object, and Start then wires click handlers to them. Every setting is pushed to
 * ObserverController.instance, and Update polls that controller's AutoFocus so the checks follow
 * changes made elsewhere.
 */
using UnityEngine;

public class PcObBattleView : MonoBehaviour {

    /// <summary>
    /// Alpha given to the currently selected view button; the unselected one is drawn at the full
    /// alpha below.
    /// </summary>
    private const float grayButtonAlpha = 0.5f;
    private const float blackButtonAlpha = 1f;

    private GameObject butAutomaticViewCheck;
    private UISprite sprAutomaticViewCheck;

    private GameObject butHandViewCheck;
    private UISprite sprHandViewCheck;

    private GameObject butBattleFogCheck;
    private UISprite sprBattleFogCheck;

    private PopupMenuPanel viewPopupMenuPanel;

    /// <summary>
    /// Starts false, so the setBattleFog call in Start turns the fog off on the controller at
    /// launch.
    /// </summary>
    private bool isCheckBattleFog = false;
    /// <summary>
    /// Last AutoFocus value the UI was synced to, which Update compares against to detect changes.
    /// Starting at true means a controller whose AutoFocus is false at launch switches the UI to
    /// hand view on the first frame.
    /// </summary>
    private bool autoFocusFlag = true;

    private UIWidget autoMaticUiWidget;
    private UIWidget handUiWidget;

    void Awake() {
        XDataPcObBattleView dataScript = this.GetComponent<XDataPcObBattleView>();
        
        if(null != dataScript) {
            butAutomaticViewCheck = dataScript.ButAutomaticViewCheck;
            butBattleFogCheck = dataScript.ButBattleFogCheck;
            butHandViewCheck = dataScript.ButHandViewCheck;

            sprAutomaticViewCheck = dataScript.SprAutomaticViewCheck;
            sprBattleFogCheck = dataScript.SprBattleFogCheck;
            sprHandViewCheck = dataScript.SprHandViewCheck;

            // These lookups run only inside the null check, so without the data script the widgets
            // stay null and setCheckUIStatues cannot set their alpha.
            handUiWidget = butHandViewCheck.GetComponent<UIWidget>();
            autoMaticUiWidget = butAutomaticViewCheck.GetComponent<UIWidget>();
        }
    }

    void Start() {
        viewPopupMenuPanel = this.transform.Find("PopupMenuPanel").GetComponent<PopupMenuPanel>();
        // Entry order matters: selectTeamView maps the popup Index of these three entries to team
        // IDs.
        string[] items = new string[] { "红色", "蓝色", "全部" };

        if (viewPopupMenuPanel != null) {
            viewPopupMenuPanel.ModifyContents(items);
        }

        initEventListener();

        setBattleFog();
    }

    void Update() {
        // Reacts only when the controller's AutoFocus differs from the cached flag, so sprites and
        // alphas are rewritten once per change rather than every frame.
        if (selneRo.GameLogic.ConcreteController.CameraController.ObserverController.instance != null && selneRo.GameLogic.ConcreteController.CameraController.ObserverController.instance.AutoFocus != autoFocusFlag) {
            ViewType viewType = selneRo.GameLogic.ConcreteController.CameraController.ObserverController.instance.AutoFocus ? ViewType.AutomaticView : ViewType.HandView;
            setCheckUIStatues(viewType);
            autoFocusFlag = selneRo.GameLogic.ConcreteController.CameraController.ObserverController.instance.AutoFocus;
        }
    }

    private void initEventListener() {
        UIEventListener.Get(butAutomaticViewCheck).onClick = new UIEventListener.VoidDelegate(checkAutomaticView);
        UIEventListener.Get(butBattleFogCheck).onClick = new UIEventListener.VoidDelegate(checkBattleFog);
        UIEventListener.Get(butHandViewCheck).onClick = new UIEventListener.VoidDelegate(checkHandView);

        viewPopupMenuPanel.OnChanged += this.selectTeamView;
    }

    private void selectTeamView() {
        if (selneRo.GameLogic.ConcreteController.CameraController.ObserverController.instance == null) throw new System.Exception("ObserverController.instance == null");

        // Index to team mapping: entry 2 sends team 0, entry 0 sends team 2, and any other index
        // (entry 1) sends team 1.
        if (viewPopupMenuPanel.Index == 2) {
            selneRo.GameLogic.ConcreteController.CameraController.ObserverController.instance.CurrentTeamID(0);
        } else if (viewPopupMenuPanel.Index == 0) {
            selneRo.GameLogic.ConcreteController.CameraController.ObserverController.instance.CurrentTeamID(2);
        } else {
            selneRo.GameLogic.ConcreteController.CameraController.ObserverController.instance.CurrentTeamID(1);
        }
    }

    private void checkAutomaticView(GameObject go) {
        setCheckUIStatues(ViewType.AutomaticView);
        setView(ViewType.AutomaticView);
    }

    private void checkHandView(GameObject go) {
        setCheckUIStatues(ViewType.HandView);
        setView(ViewType.HandView);
    }

    private void setView(ViewType viewType) {
        if (selneRo.GameLogic.ConcreteController.CameraController.ObserverController.instance != null) {
            selneRo.GameLogic.ConcreteController.CameraController.ObserverController.instance.AutoFocus = (viewType == ViewType.AutomaticView);
            // Caching the value just written keeps Update from seeing a change and re-running
            // setCheckUIStatues on the next frame.
            autoFocusFlag = selneRo.GameLogic.ConcreteController.CameraController.ObserverController.instance.AutoFocus;
        }
    }

    private void setCheckUIStatues(ViewType viewType) {
        // Exactly one check sprite is shown; the selected button is dimmed to 0.5 alpha while the
        // other is drawn at 1.
        if (viewType == ViewType.AutomaticView) {
            sprAutomaticViewCheck.gameObject.SetActive(true);
            sprHandViewCheck.gameObject.SetActive(false);
            autoMaticUiWidget.alpha = grayButtonAlpha;
            handUiWidget.alpha = blackButtonAlpha;
        } else {
            sprAutomaticViewCheck.gameObject.SetActive(false);
            sprHandViewCheck.gameObject.SetActive(true);
            autoMaticUiWidget.alpha = blackButtonAlpha;
            handUiWidget.alpha = grayButtonAlpha;
        }
    }

    private void checkBattleFog(GameObject go) {
        // Flip first, then push the new value to both the controller and the check sprite, so they
        // show the same state.
        isCheckBattleFog = !isCheckBattleFog;
        setBattleFog();
        setBattleFogButtonStatue();
    }

    private void setBattleFog() {
        if (selneRo.GameLogic.ConcreteController.CameraController.ObserverController.instance != null) {
            selneRo.GameLogic.ConcreteController.CameraController.ObserverController.instance.EnableFOW = isCheckBattleFog;
        }
    }

    private void setBattleFogButtonStatue() {
        sprBattleFogCheck.gameObject.SetActive(isCheckBattleFog);
    }

    void OnDestroy() {
        // Drops the popup subscription so the panel no longer calls into this destroyed component.
        viewPopupMenuPanel.OnChanged -= this.selectTeamView;
    }
}
