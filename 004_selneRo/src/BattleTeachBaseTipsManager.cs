/*
 * Runs the on-screen steps of an in-battle tutorial. Most public step methods first turn off every
 * tutorial-controlled button collider, then re-enable and point the cursor at the one control to
 * use, and show a localized tip, welcome, mission or texture panel. Awake copies scene references
 * from an XDataBattleTeachBaseTipsManager component. Init then creates the BattleTeachBaseOp step
 * system, finds the button transforms and registers listeners, which RemoveListener undoes in
 * OnDestroy. Highlighted buttons are moved under the Animation/Clone node with a UIPanel while the
 * black background shows, and parentTrans records where to put them back. Timed steps end through
 * DelayFinishStep coroutines, and Update forces a finish once a step outlasts maxShowTime plus one
 * second.
 */
using UnityEngine;
using System.Collections;
using cybeZo;
using PlayerUIManager;
using selneRo.Project.UIScript;
using GameLogic = selneRo.GameLogic;
using Project = selneRo.Project;
using DataManager = selneRo.Project.Assets.Scripts.DataManager;
using LevelScript = selneRo.Project.Assets.Scripts.LevelScript;
using UIScript = selneRo.Project.UIScript;

public partial class BattleTeachBaseTipsManager : BattleTeachManager
{
    #region 脚本工具生成的代码

    private GameObject objBattleShopTips; //战斗商店商标
    private GameObject objShowBattleShopTips; // 商标图片
    private GameObject objBuyEquipTips;
    private GameObject objJoystick;
    private GameObject objBuySecondEquipTips;
    private GameObject objGestruePanel;
    public GameObject objBlackBg;
    /// <summary>
    /// Plays the video named by showGestrueVideo on the gesture panel; ShowGestrueOp loads it and
    /// AnyCLick stops it.
    /// </summary>
    private MediaPlayerCtrl mediaCtrl;
    private string showGestrueVideo ;

    #endregion

    /// <summary>
    /// Label animation under Animation/Clone; ShowBaseIntro and ShowTowerIntro play strShowAnim on
    /// it, and _WaitBaseTowerAnim later plays strHideAnim.
    /// </summary>
    private Animation mBaseTowerAnim;
    private UILabel lbBaseTowerIntro;
    /// <summary>
    /// Seconds since the last step change. BattleTeachStep resets it, and Update resets it when it
    /// forces a step finish.
    /// </summary>
    private float addTime;
    private GameObject objGestureButton;
    /// <summary>
    /// Original parent of the button currently moved under cloneParentTrans. It is set just before
    /// each move there and read when the button is moved back, and it holds only one button at a
    /// time.
    /// </summary>
    private Transform parentTrans;
    private Transform cloneParentTrans;
    /// <summary>
    /// True only when SetTansParent had to add a new UIPanel. MoveJoystick and LevelUpSkill2Again
    /// then disable the UIPanel on recommonEquip1Button and clear the flag; a UIPanel that already
    /// existed and was only enabled stays enabled.
    /// </summary>
    private bool bAddUIPanel;
    /// <summary>
    /// Set when Update forced the current step to finish and cleared on the next step change; while
    /// set, _OnNotifyShowBattleShop skips its own SetFinishStep call.
    /// </summary>
    private bool bAutoFinish;
    private string strShowAnim = "TeachLabelAnim";
    private string strHideAnim = "TeachLabelBackAnim";

    /// <summary>
    /// Holds the first instance to run Awake; later instances do not replace it.
    /// </summary>
    public static  BattleTeachBaseTipsManager Instance { get; private set; }

    void Awake()
    {
        // The data component must be copied before Init, because InitComponent reads objSkipButton
        // and objGestruePanel from these fields.
        XDataBattleTeachBaseTipsManager data = GetComponent<XDataBattleTeachBaseTipsManager>();
        if (null != data)
        {
            objBattleShopTips = data.objBattleShopTips;
            objShowBattleShopTips = data.objShowBattleShopTips;
            objBuyEquipTips = data.objBuyEquipTips;
            objJoystick = data.objJoystick;
            objBuySecondEquipTips = data.objBuySecondEquipTips;
            objGestruePanel = data.objGestruePanel;
            objBlackBg = data.objBlackBg;
            mediaCtrl = data.mediaCtrl;
            showGestrueVideo = data.showGestrueVideo;
            objSkipButton = data.objSkipButton;
        }
        if (Instance == null)
        {
            Instance = this;
        }
        Init();
    }

    void Init()
    {
        // The step system is created first because the listeners, the step methods and Update all
        // call into mBattleTeachSys.
        mBattleTeachSys = new BattleTeachBaseOp();
        InitComponent();
        InitListener();
        mBattleTeachSys.InitBattleInfo();
    }

    public void OnEnable()
    {
        Debug.Log("hideFlags");
    }

    void Start()
    {    
        base.Start();
    }

    public void ReturnHall()
    {
        // Calls the float overload with 1 second, then runs the step system's _ReturnHall
        // coroutine on this MonoBehaviour with a 0.2 second delay.
        ReturnHall(1f);
        StartCoroutine(mBattleTeachSys._ReturnHall(0.2f));
    }

    protected void InitComponent()
    {
        base.InitComponent();
        if (objSkipButton)
        {
            objSkipButton.SetActive(false);
        }

        // All button transforms come from Animation/UI; if that node is missing they all stay
        // unassigned.
        Transform trans = transform.FindChild("Animation/UI");
        if ((null != trans))
        {
            skill1LevelUpTrans = trans.FindChild("Skill/SkillLevelUpBtns/0");
            skill2LevelUpTrans = trans.FindChild("Skill/SkillLevelUpBtns/1");
            skill3LevelUpTrans = trans.FindChild("Skill/SkillLevelUpBtns/2");
            skill1Trans = trans.FindChild("Skill/SkillRoot1/0");
            skill2Trans = trans.FindChild("Skill/SkillRoot2/1");
            skill3Trans = trans.FindChild("Skill/SkillRoot3/2");
            normalAttackTrans = trans.FindChild("Skill/NormalAttack");

            shopButtonTrans = trans.FindChild("BattleShopButton/ShopButton");
            recommonEquip1Button = trans.FindChild("BattleShopButton/RecommendEquipment/Equipment1");
            recommonEquip2Button = trans.FindChild("BattleShopButton/RecommendEquipment/Equipment2");
            recommonEquip3Button = trans.FindChild("BattleShopButton/RecommendEquipment/Equipment3");
        }
        cloneParentTrans = transform.FindChild("Animation/Clone");
           
        mBaseTowerAnim = transform.FindChild("Animation/Clone/LabelAnimation").animation;
        lbBaseTowerIntro = transform.Find("Animation/Clone/LabelAnimation/Label/Label").GetComponent<UILabel>();
        cursorTrans = transform.FindChild("Animation/Clone/ArrowPanel");
        // Every tutorial button starts non-clickable and the cursor starts hidden until a step
        // method enables one control.
        RestColliderState(false);
        SetButtonState(cursorTrans, false);
        // The gesture panel's dismiss button stays hidden until ShowGestrueOp reveals it after the
        // narration length; clicking it runs AnyCLick.
        objGestureButton = objGestruePanel.transform.FindChild("Label3").gameObject;
        if (objGestureButton)
        {
            objGestureButton.SetActive(false);
            UIEventListener.Get(objGestureButton).onClick = AnyCLick;
        }
    }

    void InitListener()
    {
        // The show-panel and hide-panel listeners remove themselves on their first call, so each
        // reacts only once.
        UIEventManager.Instance.AddEventListener(UIEventDefine.NormalEvent.BattleShop_ShowPanel, _OnNotifyShowBattleShop);
        UIEventManager.Instance.AddEventListener(UIEventDefine.NormalEvent.BattleShop_HidePanel, _OnNotifyHideBattleShop);
        // The step system reports each step change through this static callback, so OnDestroy must
        // remove it.
        BattleTeachBaseOp.AddBattleTeachCallback(BattleTeachStep);
        TSingleton<LevelScript.LevelConfig.LevelInfoManager>.GetInstance().m_BattleTeachStart.AddListener(m_BattleTeachStart);
        UIEventManager.Instance.AddEventListener(UIEventDefine.ButtonEvent.ClickBattleShopButton, OnClickShopButton);
    }
    void RemoveListener()
    {
        BattleTeachBaseOp.RemoveBattleTeachCallback(BattleTeachStep);
        UIEventManager.Instance.RemoveEventListener(UIEventDefine.ButtonEvent.ClickBattleShopButton, OnClickShopButton);
        UIEventManager.Instance.RemoveEventListener(UIEventDefine.NormalEvent.BattleShop_ShowPanel, _OnNotifyShowBattleShop);
        UIEventManager.Instance.RemoveEventListener(UIEventDefine.NormalEvent.BattleShop_HidePanel, _OnNotifyHideBattleShop);
        TSingleton<LevelScript.LevelConfig.LevelInfoManager>.GetInstance().m_BattleTeachStart.RemoveListener(m_BattleTeachStart);
    }

    void Update()
    {
        base.Update();
        // Example: if maxShowTime were 10, a step with no change for just over 11 seconds gets
        // AutoSetFinishStep, addTime returns to 0 and bAutoFinish becomes true.
        addTime += Time.deltaTime;
        if (addTime > maxShowTime + 1)
        {
            addTime = 0;
            bAutoFinish = true;
            mBattleTeachSys.AutoSetFinishStep();
        }
    }

    void OnDestroy()
    {
        base.OnDestroy();
        // Removing the listeners stops the static step callback and the singleton events from
        // reaching this destroyed component.
        RemoveListener();
    }

    void OnClickShopButton(object param)
    {
        // With no active hero, the click is ignored and the shop stays closed.
        if (null == BvEventProcess.Instance.CurActiveHero)
            return;
        PlayerUIManager.UIManager.Instance.GetPanel<UIScript.BattleShopPanel>(DataManager.UIPrefabManager.UIDefine["BattleShopPanel"]).Show();
    }

    void m_BattleTeachStart(bool cur, bool last)
    {
        if (cur)
        {
            // Unsubscribes on the first true value so DelayInit (2 seconds, true) starts only
            // once.
            TSingleton<LevelScript.LevelConfig.LevelInfoManager>.GetInstance().m_BattleTeachStart.RemoveListener(m_BattleTeachStart);
            StartCoroutine(DelayInit(2, true));
        }
    }

    void _OnNotifyShowBattleShop(object param)
    {
        // Unsubscribes before the spectator check, so even in spectator mode this handler never
        // runs again.
        UIEventManager.Instance.RemoveEventListener(UIEventDefine.NormalEvent.BattleShop_ShowPanel, _OnNotifyShowBattleShop);
        //如果是观战模式，就跳出
        if (TSingleton<DataManager.Combat.CombatDataRemoteManager>.GetInstance().comBatModel == DataManager.Combat.CombatModel.SpectatorMode) return;
        // The shop and the tip both stay open for the length of audio 5025 before DelayCloseShop
        // hides them.
        float delayClose = GetAudioLength(5025);
        if (objBattleShopTips)
        {
            objBattleShopTips.SetActive(false);
        }
        SetButtonState(cursorTrans, false);
        // Finishes step 5 only when it is still current and Update has not already force-finished
        // it.
        if (mBattleTeachSys.GetCurrentStep() == 5 && !bAutoFinish)
        {
            mBattleTeachSys.SetFinishStep();
        }
        string tips = GameLogic.UILogic.UIStringHelper.GetUIStringInfo(3367);
        UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath).Show(tips, 0, true);
        StartCoroutine(DelayCloseShop(delayClose));
    }

    void _OnNotifyHideBattleShop(object param)
    {
        UIEventManager.Instance.RemoveEventListener(UIEventDefine.NormalEvent.BattleShop_HidePanel, _OnNotifyHideBattleShop);

    }
#region Button click callback
    void AnyCLick(GameObject go)
    {
        // Finishes whatever step is current, with no step check, then hides the panel and stops
        // the video.
        objGestruePanel.SetActive(false);
        mediaCtrl.Stop();
        mBattleTeachSys.SetFinishStep();
    }
#endregion

    void BattleTeachStep(BattleTeachBaseOp.TeachStep mStep)
    {
        // The joystick stays visible only during the Move step; every other step change hides it.
        if (objJoystick && BattleTeachBaseOp.TeachStep.Move != mStep)
        {
            objJoystick.SetActive(false);
        }
        addTime = 0;
        bAutoFinish = false;
    }

    public void WelcomeTips(int AudioID)
    {
        RestColliderState(false);
        string strName = GameLogic.UILogic.UIStringHelper.GetUIStringInfo(3465);
        string strTip = GameLogic.UILogic.UIStringHelper.GetUIStringInfo(3409);
        float delayClose = GetAudioLength(AudioID);
        // The welcome panel closes itself after the narration length, but the Welcome step
        // finishes only after maxShowTime, when FinishStep hides the panel.
        UIManager.Instance.GetPanel<BattleTeachWelcomePanel>(teachWelcomePrefabPath).Show(strName, strTip, delayClose);
        
        StartCoroutine(DelayFinishStep(maxShowTime, BattleTeachBaseOp.TeachStep.Welcome));
    }

    public void ShowHero(int AudioID)
    {
        RestColliderState(false);
        string strMSG = GameLogic.UILogic.UIStringHelper.GetUIStringInfo(3364);
        float time = GetAudioLength(AudioID);
        UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath).Show(strMSG, 0, false);

        // Unlike the welcome step, this step finishes after the audio length rather than
        // maxShowTime.
        StartCoroutine(DelayFinishStep(time, BattleTeachBaseOp.TeachStep.HeroTipsShow));
    }

    public void ShowGestrueOp(int AudioID)
    {
        RestColliderState(false);
        float delayTime = GetAudioLength(AudioID);
        UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath).Hide();
        objGestruePanel.SetActive(true);
        mediaCtrl.Load(showGestrueVideo);
        mediaCtrl.renderer.enabled = true;
        // The dismiss button appears after the audio length, while the step itself ends after
        // maxShowTime unless AnyCLick ends it first.
        StartCoroutine(DelayShow(objGestureButton, delayTime));
        StartCoroutine(DelayFinishStep(maxShowTime, BattleTeachBaseOp.TeachStep.GestureOp));
    }

    public void OpenBattleShop()
    {
        if (objSkipButton)
        {
            objSkipButton.SetActive(true);
        }
        if (objBattleShopTips)
        {
            objBattleShopTips.SetActive(true);
        }
        RestColliderState(false);
        // Highlight pattern: save the parent, move the button under the clone node with a UIPanel,
        // make it the only clickable button, point the cursor at it and show the black background;
        // ShowBattleShop reverses this.
        parentTrans = shopButtonTrans.parent;
        SetTansParent(cloneParentTrans, shopButtonTrans, true);
        SetColliderState(shopButtonTrans, true);
        SetCursorState(shopButtonTrans);
        if (objBlackBg)
        {
            objBlackBg.SetActive(true);
        }
    }

    public void ShowBattleShop()
    {
        // Passing false leaves the button's UIPanel as it is; only the parent and layer are
        // restored.
        SetTansParent(parentTrans, shopButtonTrans, false);
        UIManager.Instance.GetPanel<UIScript.BattleShopPanel>(DataManager.UIPrefabManager.UIDefine["BattleShopPanel"]).Show();
        if (objBattleShopTips)
        {
            objBattleShopTips.SetActive(false);
        }
        SetButtonState(cursorTrans, false);
        if (objBlackBg)
        {
            objBlackBg.SetActive(false);
        }
    }

    public void BuyRecommonEquip()
    {
        if (objBuyEquipTips)
        {
            objBuyEquipTips.SetActive(true);
        }
        RestColliderState(false);
        // Same highlight pattern as OpenBattleShop, applied to the first recommended equipment
        // slot; MoveJoystick undoes it.
        parentTrans = recommonEquip1Button.parent;
        SetTansParent(cloneParentTrans, recommonEquip1Button, true);
        SetColliderState(recommonEquip1Button, true);
        SetCursorState(recommonEquip1Button);
        if (objBlackBg)
        {
            objBlackBg.SetActive(true);
        }
    }

    public void MoveJoystick()
    {
        // Disables the UIPanel only if SetTansParent added it, so the flag never stays set across
        // two highlights.
        if (bAddUIPanel)
        {
            recommonEquip1Button.GetComponent<UIPanel>().enabled = false;
            bAddUIPanel = false;
        }
        SetTansParent(parentTrans, recommonEquip1Button, false);
        if (objBlackBg)
        {
            objBlackBg.SetActive(false);
        }
        if (objJoystick)
        {
            objJoystick.SetActive(true);
        }
        if (objBuyEquipTips)
        {
            objBuyEquipTips.SetActive(false);
        }
        RestColliderState(false);
        SetButtonState(cursorTrans, false);
    }

    public void MoveBaseTarget()
    {
        RestColliderState(false);
        if (objBlackBg)
        {
            objBlackBg.SetActive(false);
        }
        // Uses the same string id as MoveToTower.
        string strMSG = GameLogic.UILogic.UIStringHelper.GetUIStringInfo(3413);
        UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath).Show(strMSG, 0, false);
    }
    public void AttackSoldier()
    {
        RestColliderState(false);
        SetColliderState(normalAttackTrans, true);
        string strMSG = GameLogic.UILogic.UIStringHelper.GetUIStringInfo(3371);
        UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath).Show(strMSG, 0, false);
        SetCursorState(normalAttackTrans);
    }

    public void KillSoldier()
    {
        // Re-enables every tutorial button and shows a mission panel for missionShowTime instead
        // of a single tip.
        RestColliderState(true);
        string Topic = GameLogic.UILogic.UIStringHelper.GetUIStringInfo(3415);
        string strMsg = GameLogic.UILogic.UIStringHelper.GetUIStringInfo(3355);

        int delayTime = missionShowTime;
        UIManager.Instance.GetPanel<BattleTeachMissionPanel>(teachMissionsPrefabPath).Show(Topic, strMsg, delayTime, missionKillSoldierTxt);
        SetButtonState(cursorTrans, false);
    }

    public void LevelUpSkill1()
    {
        RestColliderState(false);
        SetColliderState(skill1LevelUpTrans, true);
        SetCursorState(skill1LevelUpTrans);
        string strMSG = GameLogic.UILogic.UIStringHelper.GetUIStringInfo(3372);
        UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath).Show(strMSG, 0, false);
    }

    public  void UseSkill1()
    {
        RestColliderState(false);
        SetColliderState(skill1Trans, true);
        SetCursorState(skill1Trans);
        string strMSG = GameLogic.UILogic.UIStringHelper.GetUIStringInfo(3373);
        UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath).Show(strMSG, 0, false);
    }

    public void UseSkill1KillSoldier()
    {
        // Enables all buttons, then disables the shop and three equipment buttons, leaving only
        // skill, level-up and attack buttons clickable.
        RestColliderState(true);
        SetColliderState(shopButtonTrans, false);
        SetColliderState(recommonEquip1Button, false);
        SetColliderState(recommonEquip2Button, false);
        SetColliderState(recommonEquip3Button, false);
        SetButtonState(cursorTrans, false);
        SetCursorState(normalAttackTrans);
        string strMSG = GameLogic.UILogic.UIStringHelper.GetUIStringInfo(3374);
        UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath).Show(strMSG, 0, false);
    }

    public void LevelUpskill2()
    {
        // The cursor is hidden first, then SetCursorState moves it to the skill 2 level-up button.
        SetButtonState(cursorTrans, false);
        RestColliderState(false);
        SetColliderState(skill2LevelUpTrans, true);
        SetCursorState(skill2LevelUpTrans);
        string strMSG = GameLogic.UILogic.UIStringHelper.GetUIStringInfo(3375);
        UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath).Show(strMSG, 0, false);
    }

    public void UseSkill2()
    {
        SetButtonState(cursorTrans, false);
        RestColliderState(false);
        SetColliderState(skill2Trans, true);
        SetCursorState(skill2Trans);
        string strMSG = GameLogic.UILogic.UIStringHelper.GetUIStringInfo(3376);
        UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath).Show(strMSG, 0, false);
    }

    public void UseSkill2KillSoldier()
    {
        // Leaves the same buttons clickable as UseSkill1KillSoldier, but shows no tip and sets no
        // cursor target.
        SetButtonState(cursorTrans, false);
        RestColliderState(true);
        SetColliderState(shopButtonTrans, false);
        SetColliderState(recommonEquip1Button, false);
        SetColliderState(recommonEquip2Button, false);
        SetColliderState(recommonEquip3Button, false);
    }

    public void BuySecondRecommonEquip()
    {
        if (objBuySecondEquipTips)
        {
            objBuySecondEquipTips.SetActive(true);
        }
        RestColliderState(false);
        // The tips appear at once; the equipment highlight follows 2 seconds later through
        // DelaySetCursor.
        StartCoroutine(DelaySetCursor(2));
    }

    public void LevelUpSkill2Again()
    {
        RestColliderState(false);
        // Undoes the DelaySetCursor highlight in the same way as MoveJoystick before highlighting
        // the skill 2 level-up button.
        if (bAddUIPanel)
        {
            recommonEquip1Button.GetComponent<UIPanel>().enabled = false;
            bAddUIPanel = false;
        }
        SetTansParent(parentTrans, recommonEquip1Button, false);
        if (objBlackBg)
        {
            objBlackBg.SetActive(false);
        }
        if (objBuySecondEquipTips)
        {
            objBuySecondEquipTips.SetActive(false);
        }
        SetColliderState(skill2LevelUpTrans, true);
        SetCursorState(skill2LevelUpTrans);
        string strMSG = GameLogic.UILogic.UIStringHelper.GetUIStringInfo(3378);
        UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath).Show(strMSG, 0, false);
    }

    public void KillSoldierAroundTower()
    {
        RestColliderState(true);
        SetButtonState(cursorTrans, false);
        string strMSG = GameLogic.UILogic.UIStringHelper.GetUIStringInfo(3379);
        UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath).Show(strMSG, 0, false);
    }

    public  void MoveToTower()
    {
        RestColliderState(true);
        SetButtonState(cursorTrans, false);
        string strMSG = GameLogic.UILogic.UIStringHelper.GetUIStringInfo(3413);
        UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath).Show(strMSG, 0, false);
    }

    public  void LevelUpSkill3()
    {
        RestColliderState(false);
        SetColliderState(skill3LevelUpTrans, true);
        SetCursorState(skill3LevelUpTrans);
        string strMSG = GameLogic.UILogic.UIStringHelper.GetUIStringInfo(3380);
        UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath).Show(strMSG, 0, false);
    }

    public void ShowSkill3(int AudioID)
    {

        RestColliderState(true);
        SetButtonState(cursorTrans, false);
        float delayTime = GetAudioLength(AudioID);
        // The texture panel receives empty name and intro strings and is shown in ShowSkill mode;
        // FinishStep hides it after maxShowTime.
        string strName = string.Empty;
        string strIntro = string.Empty;
        UIManager.Instance.GetPanel<BattleTeachTexturePanel>(teachTextuerPrefabPath).Show(strName, strIntro, delayTime, TeachTextureMode.ShowSkill);
        StartCoroutine(DelayFinishStep(maxShowTime, BattleTeachBaseOp.TeachStep.ShowSkill3));
    }

    public void Movebattle()
    {
        RestColliderState(true);
        SetButtonState(cursorTrans, false);
        string strMSG = GameLogic.UILogic.UIStringHelper.GetUIStringInfo(3370);
        UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath).Show(strMSG, 0, false);
    }

    public  void AttackEnemyHero()
    {
        RestColliderState(true);
        string strMSG = GameLogic.UILogic.UIStringHelper.GetUIStringInfo(3382);
        UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath).Show(strMSG, 0, false);
    }

    public  void KillEnemyHero()
    {
        string Topic = GameLogic.UILogic.UIStringHelper.GetUIStringInfo(3416);
        string strMsg = GameLogic.UILogic.UIStringHelper.GetUIStringInfo(3356);
        int delayTime = missionShowTime;
        UIManager.Instance.GetPanel<BattleTeachMissionPanel>(teachMissionsPrefabPath).Show(Topic, strMsg, delayTime, missionKillHeroTxt);
        // After the mission panel's missionShowTime, DelaySelectStep moves the step system to step
        // 26.
        StartCoroutine(DelaySelectStep(delayTime));
    }

    public void StartBattle()
    {
        string strMSG = GameLogic.UILogic.UIStringHelper.GetUIStringInfo(3385);
        UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath).Show(strMSG, 0, false);
    }

    public void EnemyTowerWarn()
    {
        string strMSG = GameLogic.UILogic.UIStringHelper.GetUIStringInfo(3386);
        UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath).Show(strMSG, 0, false);       
    }

    public  void DestroyEnemyTower()
    {
        string Topic = GameLogic.UILogic.UIStringHelper.GetUIStringInfo(3417);
        string strMsg = GameLogic.UILogic.UIStringHelper.GetUIStringInfo(3357);
        int delayTime = missionShowTime;
        UIManager.Instance.GetPanel<BattleTeachMissionPanel>(teachMissionsPrefabPath).Show(Topic, strMsg, delayTime, missionKillTowerTxt);
        // The tip panel is hidden so only the mission panel remains.
        UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath).Hide();
    }

    public void FinishDestroyEnemyBase()
    {
        string Topic = GameLogic.UILogic.UIStringHelper.GetUIStringInfo(3418);
        string strMsg = GameLogic.UILogic.UIStringHelper.GetUIStringInfo(3358);
        int delayTime = missionShowTime;
        UIManager.Instance.GetPanel<BattleTeachMissionPanel>(teachMissionsPrefabPath).Show(Topic, strMsg,delayTime, missionKillBaseTxt);
    }

    public void ShowBaseIntro()
    {
        if (lbBaseTowerIntro != null)
        {
            lbBaseTowerIntro.text = GameLogic.UILogic.UIStringHelper.GetUIStringInfo(3384);
        }
        if (mBaseTowerAnim != null)
        {
            // Plays the show animation, then restarts _WaitBaseTowerAnim by name so only one
            // pending hide exists.
            Project.Helper.UIAnimationHelper.Instance.PlayAnimation(mBaseTowerAnim, strShowAnim);

            // Unity cannot start coroutines on an inactive GameObject, so the delayed hide is
            // skipped when this object is inactive.
            if (gameObject.activeSelf)
            {
                StopCoroutine("_WaitBaseTowerAnim");
                StartCoroutine("_WaitBaseTowerAnim", mBaseTowerAnim[strShowAnim].length);
            }
            // The step counter is written directly on BattleTeachSys, and only when the animation
            // was found.
            TSingleton<GameLogic.BattleTeachSystem.BattleTeachSys>.GetInstance().currentStep = 26;
        }
    }

    public void ShowTowerIntro()
    {
        if (lbBaseTowerIntro != null)
        {
            lbBaseTowerIntro.text = GameLogic.UILogic.UIStringHelper.GetUIStringInfo(3383);
        }
        // Same label sequence as ShowBaseIntro, but it hides the tip panel first and leaves the
        // step counter unchanged.
        UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath).Hide();
        if (mBaseTowerAnim != null)
        {
            Project.Helper.UIAnimationHelper.Instance.PlayAnimation(mBaseTowerAnim, strShowAnim);
            if (gameObject.activeSelf)
            {
                StopCoroutine("_WaitBaseTowerAnim");
                StartCoroutine("_WaitBaseTowerAnim", mBaseTowerAnim[strShowAnim].length);
            }
        }
    }

    IEnumerator _WaitBaseTowerAnim(float waitTime)
    {
        // Example: a show animation of 1 second starts the hide animation 3.5 seconds after the
        // show began.
        yield return new WaitForSeconds(waitTime+2.5f);
        Project.Helper.UIAnimationHelper.Instance.PlayAnimation(mBaseTowerAnim, strHideAnim);
    }

    IEnumerator DelaySelectStep( float time)
    {
        yield return new WaitForSeconds(time);
        // Selects step 26 on the step system after the delay.
        mBattleTeachSys.SelectCurrentStep(26);
    }

    // 显示战斗结束面板
    public void ShowEndPanel()
    {
        // Delays EndPanel by missionShowTime, the same duration the mission panels are shown with.
        StartCoroutine(DelayShowEndPanel(missionShowTime));
    }

    public void StopCoroutine()
    {
        StopCoroutine("DelayFinishStep");
    }

    void RestColliderState(bool bState)
    {
        // Sets all eleven tutorial-controlled button colliders at once; step methods call this
        // first and then enable the one control they need.
        SetColliderState(shopButtonTrans, bState);
        SetColliderState(skill1LevelUpTrans, bState);
        SetColliderState(skill2LevelUpTrans, bState);
        SetColliderState(skill3LevelUpTrans, bState);
        SetColliderState(recommonEquip1Button, bState);
        SetColliderState(recommonEquip2Button, bState);
        SetColliderState(recommonEquip3Button, bState);
        SetColliderState(skill1Trans, bState);
        SetColliderState(skill2Trans, bState);
        SetColliderState(skill3Trans, bState);
        SetColliderState(normalAttackTrans, bState);
    }
#region 延迟函数
    IEnumerator DelayShowEndPanel(float time)
    {
        yield return new WaitForSeconds(time);
        EndPanel();
    }
    IEnumerator DelayFinishStep(float delayTime, BattleTeachBaseOp.TeachStep step)
    {
        // Fires even if the step has already finished; FinishStep sorts that out.
        yield return new WaitForSeconds(delayTime);
        FinishStep(step);
    }

    public void FinishStep(BattleTeachBaseOp.TeachStep step)
    {
        // Advances the system only if this step is still current. For example, if AnyCLick
        // finishes GestureOp and the step moves on, the later maxShowTime timer only deactivates
        // objGestruePanel.
        if ((int)step == mBattleTeachSys.GetCurrentStep())
        {
            FinishStep();
        }
        // Hides the UI that belongs to the step; BattleIntro hides nothing, and every step not
        // listed hides the tip panel.
        if (step == BattleTeachBaseOp.TeachStep.Welcome)
        {
            UIManager.Instance.GetPanel<BattleTeachWelcomePanel>(teachWelcomePrefabPath).Hide();
        }
        else if (step == BattleTeachBaseOp.TeachStep.GestureOp)
        {
            objGestruePanel.SetActive(false);
        }
        else if (step == BattleTeachBaseOp.TeachStep.ShowSkill3)
        {
            UIManager.Instance.GetPanel<BattleTeachTexturePanel>(teachTextuerPrefabPath).Hide();
        }
        else if (step != BattleTeachBaseOp.TeachStep.BattleIntro)
        {
            UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath).Hide();
        }
    }

    public void FinishStep()
    {
        // Finishes the current step without checking which step it is.
        mBattleTeachSys.SetFinishStep();
    }
    IEnumerator DelayShow(GameObject obj, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        // The object may have been destroyed during the wait, so it is checked before activating.
        if (obj)
        {
            obj.SetActive(true);
        }
    }

    IEnumerator DelaySetCursor(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        // The parent is recorded after the delay, just before the move, so it reflects where the
        // button is at that moment.
        parentTrans = recommonEquip1Button.parent;
        SetTansParent(cloneParentTrans, recommonEquip1Button, true);
        SetColliderState(recommonEquip1Button, true);
        SetCursorState(recommonEquip1Button);
        if (objBlackBg)
        {
            objBlackBg.SetActive(true);
        }
    }

    IEnumerator DelayCloseShop(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        // Closes both the shop and the tip opened by _OnNotifyShowBattleShop.
        UIManager.Instance.GetPanel<UIScript.BattleShopPanel>(DataManager.UIPrefabManager.UIDefine["BattleShopPanel"]).Hide();
        UIManager.Instance.GetPanel<BattleTeachTipsPanel>(teachTipsPrefabPath).Hide();
    }
    #endregion
    // 设置成某个节点的子节点
    void SetTansParent(Transform transParent, Transform transChild, bool bNeedPanel)
    {
        // Assigning Transform.parent keeps the child's world position. With bNeedPanel, a missing
        // UIPanel is added and bAddUIPanel set, or an existing one is enabled; without it, the
        // UIPanel is left as is.
        transChild.parent = transParent;
        if (bNeedPanel)
        {
            if (transChild.GetComponent<UIPanel>() == null)
            {
                transChild.gameObject.AddComponent<UIPanel>();
                bAddUIPanel = true;
            }
            else
            {
                transChild.GetComponent<UIPanel>().enabled = true;
            }
        }
        // Only the child's own layer is changed to the new parent's layer; its descendants keep
        // theirs.
        transChild.gameObject.layer = transParent.gameObject.layer;
    }
}
