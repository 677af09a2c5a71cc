/*
 * Shows the training menu that launches the basic, normal and advanced battle tutorials or opens
 * the teaching book. Awake copies widget references from a XDataBattleTeachPopupPanel component,
 * subscribes to two NewComerSystem events and wires the click handlers; OnDestroy removes the
 * subscriptions. Each Show registers this instance for back-key handling and refreshes the
 * finished and unfinished labels, and Hide clears the back-key registration again. Tutorial
 * buttons write the chosen tutorial into shared singletons and then switch to the level-loading
 * state. The newcomer-guide handlers lend the normal-tutorial button to NewComerTeachPanel and
 * move a GameObject back when the guide reports the click.
 */
using System.Collections;
using UnityEngine;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.GameLogic.UILogic.GameHallLogic;
using selneRo.GameLogic.BattleTeachSystem;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using PlayerUIManager;

public class BattleTeachPopupPanel : NGUIBasePanel
{
    GameObject objBaseTeachButton;
    GameObject objNormalTeachButton;
    GameObject objAdvanceTeachButton;
    GameObject objTeachBookButton;

    GameObject objReturn;

    string mAnimInStr = "TeachTrainPopupRuchangAnim";
    string mAnimOutStr = "TeachTrainPopupTuichangAnim";

    Animation mAnim;

    void Awake()
    {
        XDataBattleTeachPopupPanel mDataComp = GetComponent<XDataBattleTeachPopupPanel>();
        if (mDataComp != null)
        {
            objBaseTeachButton = mDataComp.objBaseTeachButton;
            objNormalTeachButton = mDataComp.objNormalTeachButton;
            objAdvanceTeachButton = mDataComp.objAdvanceTeachButton;
            objTeachBookButton = mDataComp.objTeachBookButton;

            objReturn = mDataComp.objReturn;
        }
        // Listeners are added before Init and stay until OnDestroy, so the guide can reach this
        // panel even while it is hidden.
        addNewTeachEvent();
        Init();
    }

    void Init()
    {
        if (objBaseTeachButton) UIEventListener.Get(objBaseTeachButton).onClick = this.BaseTeachButton;

        if (objNormalTeachButton) UIEventListener.Get(objNormalTeachButton).onClick = this.NormalTeachButton;

        if (objAdvanceTeachButton) UIEventListener.Get(objAdvanceTeachButton).onClick = this.AdvanceTeachButton;

        if (objTeachBookButton) UIEventListener.Get(objTeachBookButton).onClick = this.TeachBookButton;

        if (objReturn) UIEventListener.Get(objReturn).onClick = this.ReturnClick;

        // The Animation is read from the child at index 0, so the prefab must keep that child
        // first.
        mAnim = transform.GetChild(0).GetComponent<Animation>();
    }

    void Update()
    {
        // Escape acts like the return button only while ThirdPtfMgr reports back-key support for
        // this instance id, which Show registers through SetCheckKeyBack.
        if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
        {
            ReturnClick(null);
        }
    }

    void OnDestroy()
    {
        base.OnDestroy();
        // Removing the listeners here pairs with addNewTeachEvent; the same method groups must be
        // passed so the subscriptions actually come off.
        removeNewTeachEvent();
    }

    void InitWhenShow()
    {
        if (objBaseTeachButton)
        {
            // A tutorial counts as finished once the newcomer step reaches its threshold. With
            // CurStep 300, the basic (200) and advanced (300) buttons show Label_Finish, while the
            // normal one (400) shows Label_Not.
            bool bIsComplete = TSingleton<NewComerSystem>.GetInstance().CurStep >= 200;
            SetButtonState(objBaseTeachButton, "Label_Finish", "Label_Not", bIsComplete);
        }
        if (objNormalTeachButton)
        {
            bool bIsComplete = TSingleton<NewComerSystem>.GetInstance().CurStep >= 400;
            SetButtonState(objNormalTeachButton, "Label_Finish", "Label_Not", bIsComplete);
        }
        if (objAdvanceTeachButton)
        {
            bool bIsComplete = TSingleton<NewComerSystem>.GetInstance().CurStep >= 300;
            SetButtonState(objAdvanceTeachButton, "Label_Finish", "Label_Not", bIsComplete);
        }
        if (objTeachBookButton)
        {
            // A missing key is stored as 0 first, so on a fresh install the book reads as not
            // completed.
            if (!PlayerPrefs.HasKey("AlreadCompleteTeachBook"))
            {
                PlayerPrefs.SetInt("AlreadCompleteTeachBook", 0);
            }
            bool bIsComplete = PlayerPrefs.GetInt("AlreadCompleteTeachBook") == 1;
            SetButtonState(objTeachBookButton, "Label_Finish", "Label_Not", bIsComplete);
        }
    }

    public override void Show()
    {
        base.Show();
        ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
        InitWhenShow();
    }

    public void Hide(bool bShowModePanel = true)
    {
        // bShowModePanel defaults to true, so returning leads back to ModePanel; the teaching-book
        // path passes false because it opens TeachBookPanel itself.
        if (bShowModePanel)
        {
            PlayerUIManager.UIManager.Instance.GetPanel<ModePanel>(UIPrefabManager.UIDefine["ModePrefab"], true).Show();
        }
        ThirdPtfMgr.Instance.ResetKeyCheckOnly(GetInstanceID(), gameObject.name);
        base.Hide();
    }

    IEnumerator DelayHide(float time)
    {
        yield return new WaitForSeconds(time);
        base.Hide();
    }

    void TeachBookButton(GameObject go)
    {
        // The flag is saved before InitWhenShow, so the refresh already marks the book as
        // finished.
        PlayerPrefs.SetInt("AlreadCompleteTeachBook", 1);
        InitWhenShow();
        Hide(false);
        PlayerUIManager.UIManager.Instance.GetPanel<TeachBookPanel>(UIPrefabManager.UIDefine["TeachBookPanel"], true).Show();
    }

    void BaseTeachButton(GameObject go)
    {
        PlayerPrefs.SetInt("ReportGuide", 1);
        // Tutorial type, map mode and LoadingLevelConfig.to_view are all assigned before
        // ChangeState switches to the loading state; the same order holds in the other two
        // tutorial handlers.
        TSingleton<BattleTeachSys>.GetInstance().CurBattleTeachState.Value = BattleTeachSys.BattleTeachType.BaseCombat;
        TSingleton<CombatDataRemoteManager>.GetInstance().MapMode = CombatMapMode.two;
        LoadingLevelConfig.to_view = GameState.TeachTrainBase;
        TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.LoadingLevelConfig);
    }

    void NormalTeachButton(GameObject go)
    {
        PlayerPrefs.SetInt("ReportGuide", 1);
        TSingleton<BattleTeachSys>.GetInstance().CurBattleTeachState.Value = BattleTeachSys.BattleTeachType.NormalCombat;
        TSingleton<CombatDataRemoteManager>.GetInstance().MapMode = CombatMapMode.two;
        // Unlike the basic and advanced tutorials, the normal one also fixes the player number
        // mode to Three.
        TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode = CombatPlayerNumberMode.Three;
        LoadingLevelConfig.to_view = GameState.TeachTrainChallenge;
        TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.LoadingLevelConfig);
    }

    void AdvanceTeachButton(GameObject go)
    {
        PlayerPrefs.SetInt("ReportGuide", 1);
        TSingleton<BattleTeachSys>.GetInstance().CurBattleTeachState.Value = BattleTeachSys.BattleTeachType.AdvanceCombat;
        TSingleton<CombatDataRemoteManager>.GetInstance().MapMode = CombatMapMode.two;
        LoadingLevelConfig.to_view = GameState.TeachTrainAdvance;
        TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.LoadingLevelConfig);
    }

    void ReturnClick(GameObject go)
    {
        Hide();
    }

    /// <summary>
    /// Activates the child named button1Str when bState is true and the child named button2Str when
    /// it is false; a child that is missing is skipped.
    /// </summary>
    void SetButtonState(GameObject root, string button1Str, string button2Str, bool bState)
    {
        GameObject button1Root = null;
        GameObject button2Root = null;

        Transform tranButton1 = null;
        tranButton1 = root.transform.FindChild(button1Str);
        if (tranButton1 != null)
        {
            button1Root = tranButton1.gameObject;
        }

        if (button1Root != null)
        {
            button1Root.SetActive(bState);
        }

        Transform tranButton2 = null;
        tranButton2 = root.transform.FindChild(button2Str);
        if (tranButton2 != null)
        {
            button2Root = tranButton2.gameObject;
        }

        if (button2Root != null)
        {
            button2Root.SetActive(!bState);
        }
    }

    void addNewTeachEvent()
    {
        TSingleton<NewComerSystem>.GetInstance().AddEventListener(NewComerSystem.NewComerTeachEventType.GetNextButton, getButton);
        TSingleton<NewComerSystem>.GetInstance().AddEventListener(NewComerSystem.NewComerTeachEventType.ClickNextButton, clickButton);
    }

    void removeNewTeachEvent()
    {
        TSingleton<NewComerSystem>.GetInstance().RemoveEventListener(NewComerSystem.NewComerTeachEventType.GetNextButton, getButton);
        TSingleton<NewComerSystem>.GetInstance().RemoveEventListener(NewComerSystem.NewComerTeachEventType.ClickNextButton, clickButton);
    }

    void clickButton(object obj)
    {
        // Moves the GameObject passed in back under the parent that getButton saved. That parent
        // has to be read before TargetButtonSourceParent is cleared. The guide step is then marked
        // finished and the normal tutorial starts as if its button had been clicked.
        NewComerTeachPanel instance = PlayerUIManager.UIManager.Instance.GetPanelWithType<NewComerTeachPanel>();
        ((GameObject)obj).transform.parent = instance.TargetButtonSourceParent;
        ((GameObject)obj).SetActive(false);
        ((GameObject)obj).SetActive(true);
        instance.TargetButton = null;
        instance.TargetButtonSourceParent = null;
        TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = true;
        NormalTeachButton((GameObject)obj);
    }

    void getButton(object obj)
    {
        // Lends the normal-tutorial button to the guide: its original parent is saved on
        // NewComerTeachPanel, it is reparented under the GameObject passed in, and it becomes the
        // panel's TargetButton.
        Transform buttonTrans = objNormalTeachButton.transform;
        NewComerTeachPanel instance = PlayerUIManager.UIManager.Instance.GetPanelWithType<NewComerTeachPanel>();
        instance.TargetButtonSourceParent = buttonTrans.parent;
        buttonTrans.parent = ((GameObject)obj).transform;
        instance.TargetButton = buttonTrans.gameObject;
    }
}
