/*
 * Drives the battle tutorial's on-screen guidance. Awake caches tutorial overlay widgets from the
 * Animation/Clone subtree and live battle widgets from the Animation/UI subtree, and every later
 * method assumes that lookup has already run. Public Teach*, Show* and Set* methods then switch
 * each lesson step's overlay, hint text, background and animations on or off. Clicks on the cloned
 * shop widgets are passed by SendMessage to the real shop slot and buy button, so the player buys
 * one fixed item during the lesson. A state machine keyed on IntroType runs the story panel, and a
 * health bar follows whichever base or main tower the player's actor targets.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using selneRo;
using selneRo.Project;
using selneRo.Project.Assets.Scripts;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;

using selneRo.Project.UIScript;
using selneRo.Project.Helper;
using evvaRa.Charactor;
using selneRo.GameLogic.Store.BattleShop;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.GameLogic.UILogic;
using galvaTra.Audio;
using cybeZo;

/// <summary>
/// 引导UI表现层
/// </summary>
public class BattleTeachViewRoot : MonoBehaviour
{
    //有虚弱buff的第一件装备
    private const int DLJ_ITEM_ID = 112001;

    protected float m_elapsedTime = 0f;
    private GameObject objTeachPanel;
    private BattleTeachPanel mTeachPanel;



    /// <summary>
    /// Character registered by _OnBattleStart. Its target changes drive the tower health bar, and
    /// RemoveListener unsubscribes from it on destroy.
    /// </summary>
    DynamicCharactor actor;
    /// <summary>
    /// The base or main tower currently subscribed for HP changes. It is null when the actor
    /// targets anything else, and updateBlood returns early in that case.
    /// </summary>
    DynamicCharactor towerActor;
    //引导模式下的塔头血條根节点
    GameObject towerGo;
    //塔头血條
    ClipMesh m_towerGoSlider;
    //摄像机固定点
    Transform m_CameraRoot;

    #region 背景
    Animation mBgAnimation;
    private string strBgAnimName = "TeachBgAnim";
    #endregion

    #region 单元剧情
    /// <summary>
    /// True from the moment the story panel's show animation starts until its hide plays.
    /// PlayIntroEffect only turns the arrow effect on while this is true.
    /// </summary>
    bool bIntroShow = false;
    /// <summary>
    /// Story panel states: None means no panel is shown, Normal is a story page and Goal is a small
    /// objective with a check mark.
    /// </summary>
    public enum IntroType
    {
        None = 0,
        Normal,//第一个剧本
        Goal//小目标
    };
    /// <summary>
    /// The latest title and content given to ShowTeachIntro. They are kept in fields because
    /// _WaitIntroCheck writes them to the labels only after the finish animation, so a newer call
    /// during that wait replaces the text it shows.
    /// </summary>
    string IntroContent = string.Empty;
    string IntroTitle = string.Empty;
    /// <summary>
    /// The state the panel is in now. ShowTeachIntro chooses its transition by the pair (current,
    /// requested) and then stores the requested type here.
    /// </summary>
    IntroType mCurrentIntroType = IntroType.None;
    Animation mIntroAnim;
    GameObject objGoalIntro;
    string strIntroShowAnimName = "BattleTeachAnimation";
    string switchIntroAnimName = "BattleTeachLabelAnim";
    string IntroFinishAnimName = "BattleFinishAnim";
    GameObject objIntroEffect;
    UILabel lbTitle;
    UILabel lbIntro;
    //小目标脚标
    GameObject objIntroFrameFinish;
    GameObject objIntroFinish;

    #endregion

    #region 单元-基地
    UILabel lbBaseTowerIntro;
    Animation mBaseTowerAnim;
    string strShowAnim = "TeachLabelAnim";
    string strHideAnim = "TeachLabelBackAnim";
    #endregion

    #region 单元-角色控制
    //摇杆界面
    GameObject objMoveJoystick;
    Animation mMoveIntroAnim;
    UILabel lbMoveIntro;
    string strLeftShowAnimName = "TeachLabelAnim2";
    #endregion

    #region 单元-普通攻击
    GameObject objNormalAttack;
    Animation mAttackAnim;
    Animation mAttackIntroAnim;
    UILabel lbAttackIntro;
    //展示用的特效
    UIWidget wgtLight1 = null;
    UIWidget wgtLight2 = null;
    //展示用的图片
    UIWidget wgtNormalAttack = null;//普通攻击下指示箭头
    UIWidget wgtDragDown = null;//下拽
    UIWidget wgtDragUp = null;//上拽
    string strAttackAnimName = "FingerClickAnim";
    string strDragDownAnimName = "FingerDownAnim";
    string strDragUpAnimName = "FingerTopAnim";
    /// <summary>
    /// Chooses the gesture hint in TeachNormalAttack. None hides the whole hint, and each other
    /// value picks its own finger clip and text ID.
    /// </summary>
    public enum NormalAttackType
    {
        None = 0,
        Attack,
        DrayUp,
        DragDown,
    };
    #endregion

    #region 单元-技能
    //升级技能界面
    GameObject objSkillLevelUp;
    Animation mSkillLevelUpAnim;
    UILabel lbLevelUpSkillIntro;
    //释放技能界面
    GameObject objSkill;
    //释放技能动画(使能展示)
    GameObject objUseSkillAnim;
    //技能图标
    GameObject objSkillIcon;
    Animation mUseSkillIntroAnim;
    UILabel lbUseSkillIntro;
    //使能图标
    UISprite spSkillCloneIcon;
    //摇杆锁定图标
    UISprite spSkillIcon;
    #endregion

    #region 单元-商店
    Transform BattleShopButton;
    Transform transShopBuy;
    GameObject objShop;
    Animation mShopIntroAnim;
    UILabel lbShopIntro;

    //商店panel
    GameObject objShopPanel;
    //第一件装备clone
    Transform cloneEquip;
    //第一个装备
    Transform transFirstEquip;
    GameObject objEquip;
    UISprite spEquipIcon;
    UILabel lbEquipName;
    UILabel lbEquipPrice;
    //添加物品的动画
    Animation mEquipIntroAnim;
    UILabel lbEquipIntro;
    //购买按钮界面
    GameObject objBuyButton;
    Animation mBuyIntroAnim;
    Animation mSelFingerAnim;
    Animation mBuyFingerAnim;
    UILabel lbBuyIntro;
    //选中物品提示动画
    string clickFingerAnimName = "FingerClickAnim";

    Animation mShopBgAnim;
    string strShopAnimName = "TeachBgAnim";
    //选中某个物品后事件
    public delegate void OnSelectEquipHandler();
    /// <summary>
    /// Raised at the end of _OnClickFirstEquip, after the buy button and its hints are shown.
    /// Subscribers learn that the lesson's equipment was selected.
    /// </summary>
    public event OnSelectEquipHandler OnSelectEquip;

    /// <summary>
    /// Only cached when the shop button is clicked. Until then it stays null, and HideShop skips
    /// hiding the panel.
    /// </summary>
    BattleShopPanel mShopPanel;
    #endregion

    /// <summary>
    /// Set by the first instance that wakes; later instances leave it unchanged.
    /// </summary>
    public static BattleTeachViewRoot Instance { get; private set; }

    /// <summary>
    /// Copies inspector data from a sibling XDataBattleTeachViewRoot before _Init. This order
    /// matters because ShowSwitchTexture, called from _Init, reads the language textures copied
    /// here. The audio IDs given here replace the field defaults declared at the end of the class.
    /// </summary>
    void Awake()
    {
        XDataBattleTeachViewRoot xData = this.GetComponent<XDataBattleTeachViewRoot>();
        if (xData != null)
        {
            this.enabled = xData.enabled;
            IntroShowAudioID = xData.IntroShowAudioID;
            IntroHideAudioID = xData.IntroHideAudioID;
            IntroFinishAudioID = xData.IntroFinishAudioID;
            mSwitchHeroTex = xData.switchHero;
            mSwitchSoldierTex = xData.switchSoldier;
            mSwitchTexChs = xData.switchTexCHS;
            mSwitchTexEn = xData.switchTexEn;
            mSwitchHeroClone = xData.switchHeroClone;
            mSwitchSoldierClone = xData.switchSoldierClone;
            mSwitchTexCHT = xData.switchTexCHT;
            mSwitchTexJa = xData.switchTexJa;
            mSwitchTexKo = xData.switchTexKo;

        }
        // Registration comes before _Init, so Instance is already set while the components are
        // being looked up.
        if (Instance == null)
        {
            Instance = this;
        }

        // _Init looks up the widgets; InitAtlas then prepares the battle dynamic atlas that
        // TeachLevelUpSkill reads later and OnDestroy clears.
        _Init();
        InitAtlas();
    }

	/// <summary>
	/// Initialises the battle event and skill-press singletons that OnDestroy disposes. Joystick
	/// activation is put off by one second through DelayInitTouch.
	/// </summary>
	void Start ()
    {
        BvEventProcess.Instance.Init();
        SkillButtonPressEffect.Instance.init();
        StartCoroutine(DelayInitTouch(1f));
	}

    /// <summary>
    /// Pumps UIEventManager with the game time every frame.
    /// </summary>
    void Update()
    {
        UIEventManager.Instance.Update(Time.time);
        m_elapsedTime += Time.deltaTime;
        if (m_elapsedTime > 0.3f)
        {
            m_elapsedTime = 0f;
        }
    }
    /// <summary>
    /// Undoes Start and InitAtlas: disposes both singletons, clears every dynamic atlas and
    /// unsubscribes the actor and tower listeners.
    /// </summary>
    void OnDestroy()
    {
        SkillButtonPressEffect.Instance.Dispose();
        BvEventProcess.Instance.Dispose();
        TSingleton<DynamicAtlas>.GetInstance().ClearAllAtlas();

        m_CameraRoot = null;
        RemoveListener();
    }

    /// <summary>
    /// _InitComponent must run first, since SetShopState needs BattleShopButton. With false, the
    /// shop button's collider is disabled, so the shop cannot be opened until SetShopState(true) is
    /// called.
    /// </summary>
    private void _Init()
    {
        _InitComponent();
        InitListener();

        //默认商店不能用
        SetShopState(false);
        ShowSwitchTexture();
    }

    /// <summary>
    /// Finds every widget by its fixed hierarchy path. Some lookups are guarded and most are not,
    /// so renaming or moving a node in the prefab means updating the path here.
    /// </summary>
    private void _InitComponent()
    {
        objTeachPanel = transform.Find("Animation/Clone/BattleTeachPanel").gameObject;
        if (objTeachPanel != null)
        {
            mTeachPanel = objTeachPanel.GetComponent<BattleTeachPanel>();
        }
        // The shared dim background that SwitchBg animates for most lesson steps.
        mBgAnimation = transform.Find("Animation/Bg").animation;

        #region 单元剧情
        Transform transIntro = transform.Find("Animation/Clone/BattleTeachPanel/Animation");
        if (transIntro != null)
        {
            mIntroAnim = transIntro.animation;
            objGoalIntro = transIntro.Find("Check").gameObject;
            objIntroEffect = transIntro.Find("Guide").gameObject;
            objIntroFrameFinish = transIntro.Find("Check/FrameGreen").gameObject;
            objIntroFinish = transIntro.Find("Check/Finish").gameObject;
            lbTitle = transIntro.Find("Title").GetComponent<UILabel>();
            lbIntro = transIntro.Find("Label").GetComponent<UILabel>();
        }
        #endregion

        #region 单元-基地
        lbBaseTowerIntro = transform.Find("Animation/Clone/LabelAnimation/Label/Label").GetComponent<UILabel>();
        mBaseTowerAnim = transform.Find("Animation/Clone/LabelAnimation").animation;
        #endregion

        #region 单元-角色控制
        //摇杆界面
        Transform transMove = transform.Find("Animation/Clone/Joysticks");
        if (transMove != null)
        {
            objMoveJoystick = transMove.gameObject;
            mMoveIntroAnim = transMove.Find("LabelAnimation").animation;
            lbMoveIntro = transMove.Find("LabelAnimation/Label/Label").GetComponent<UILabel>();
        }
        #endregion

        #region 单元-普通攻击
        objNormalAttack = transform.Find("Animation/Clone/Skill/FingerAnim").gameObject;
        mAttackAnim = objNormalAttack.animation;
        mAttackIntroAnim = transform.Find("Animation/Clone/Skill/FingerAnim/LabelAnimation").animation;
        lbAttackIntro = transform.Find("Animation/Clone/Skill/FingerAnim/LabelAnimation/Label/Label").GetComponent<UILabel>();
        wgtLight1 = transform.Find("Animation/Clone/Skill/FingerAnim/NormalAttack/Light_1").GetComponent<UIWidget>();
        wgtLight2 = transform.Find("Animation/Clone/Skill/FingerAnim/NormalAttack/Light_2").GetComponent<UIWidget>();
        // The three widgets below live under Animation/UI, the real battle skill bar, not the
        // Clone overlay. SetNormalAttackState changes the alpha of wgtNormalAttack directly.
        wgtNormalAttack = transform.Find("Animation/UI/Skill/NormalAttack/UIPerformance/Sprite").GetComponent<UIWidget>();
        wgtDragDown = transform.Find("Animation/UI/Skill/NormalAttack/UIPerformance/AttackAnimation/Texture1").GetComponent<UIWidget>();
        wgtDragUp = transform.Find("Animation/UI/Skill/NormalAttack/UIPerformance/AttackAnimation/Texture").GetComponent<UIWidget>();
        #endregion
        #region 升级技能提示
        objSkillLevelUp = transform.Find("Animation/Clone/Skill/SkillLevelUpBtns").gameObject;
        mSkillLevelUpAnim = transform.Find("Animation/Clone/Skill/SkillLevelUpBtns/LabelAnimation").animation;
        lbLevelUpSkillIntro = transform.Find("Animation/Clone/Skill/SkillLevelUpBtns/LabelAnimation/Label/Label").GetComponent<UILabel>();
        #endregion
        #region 释放摇杆提示技能
        objSkill = transform.Find("Animation/Clone/Skill/SkillRoot2").gameObject;
        objUseSkillAnim = transform.Find("Animation/Clone/Skill/SkillRoot2/1/TweenAlpha/HideNode/Animation").gameObject;
        objSkillIcon = transform.Find("Animation/Clone/Skill/SkillRoot2/1/TweenAlpha/HideNode/CloneIcon").gameObject;
        mUseSkillIntroAnim = transform.Find("Animation/Clone/Skill/SkillRoot2/LabelAnimation").animation;
        lbUseSkillIntro = transform.Find("Animation/Clone/Skill/SkillRoot2/LabelAnimation/Label/Label").GetComponent<UILabel>();
        spSkillCloneIcon = transform.Find("Animation/Clone/Skill/SkillRoot2/1/TweenAlpha/HideNode/CloneIcon/Icon").GetComponent<UISprite>();
        spSkillIcon = transform.Find("Animation/Clone/Skill/SkillRoot2/1/TweenAlpha/HideNode/Animation/TouchSprit/Finger/Icon").GetComponent<UISprite>();
        #endregion

        #region 商店
        // The real shop button. Its clicks go to _OnClickShopButton, and SetShopState toggles its
        // collider.
        BattleShopButton = transform.Find("Animation/UI/BattleShopButton/ShopButton");
        if (BattleShopButton != null)
        {
            UIEventListener.Get(BattleShopButton.gameObject).onClick = _OnClickShopButton;
        }
        objShop = transform.Find("Animation/Clone/BattleShopButton").gameObject;
        transShopBuy = transform.Find("Animation/UI/BattleTeachShopPanel/Right/Buy_Sell_Button");
        mShopIntroAnim = transform.Find("Animation/Clone/BattleShopButton/LabelAnimation").animation;
        lbShopIntro = transform.Find("Animation/Clone/BattleShopButton/LabelAnimation/Label/Label").GetComponent<UILabel>();
        //商店panel
        objShopPanel = transform.Find("Animation/UI/BattleTeachShopPanel").gameObject;
        // The cloned equipment cell drawn over the real shop list. cloneEquip is its clickable
        // root, and transFirstEquip is the real first slot that receives the forwarded click.
        objEquip = transform.Find("Animation/UI/BattleTeachShopPanel/Clone/NormalPageRoot").gameObject;
        spEquipIcon = transform.Find("Animation/UI/BattleTeachShopPanel/Clone/NormalPageRoot/Col_0/0/0/CompRoot/ScaleRoot/ItemIcon").GetComponent<UISprite>();
        lbEquipName = transform.Find("Animation/UI/BattleTeachShopPanel/Clone/NormalPageRoot/Col_0/0/0/CompRoot/ItemName").GetComponent<UILabel>();
        lbEquipPrice = transform.Find("Animation/UI/BattleTeachShopPanel/Clone/NormalPageRoot/Col_0/0/0/CompRoot/ItemPrice").GetComponent<UILabel>();
        mEquipIntroAnim = transform.Find("Animation/UI/BattleTeachShopPanel/Clone/NormalPageRoot/Col_0/LabelAnimation").animation;
        lbEquipIntro = transform.Find("Animation/UI/BattleTeachShopPanel/Clone/NormalPageRoot/Col_0/LabelAnimation/Label/Label").GetComponent<UILabel>();
        cloneEquip = transform.Find("Animation/UI/BattleTeachShopPanel/Clone/NormalPageRoot/Col_0/0/0/CompRoot");
        if (cloneEquip != null)
        {
            UIEventListener.Get(cloneEquip.gameObject).onClick = _OnClickFirstEquip;
        }
        transFirstEquip = transform.Find("Animation/UI/BattleTeachShopPanel/NormalPageRoot/List/0/0");

        // Cloned buy button, hidden until an item is selected. Its click goes to _OnClickBuyEquip,
        // which passes it to the real Buy_Sell_Button at transShopBuy.
        objBuyButton = transform.Find("Animation/UI/BattleTeachShopPanel/Clone/Buy_Sell_Button").gameObject;
        Transform buybutton = transform.Find("Animation/UI/BattleTeachShopPanel/Clone/Buy_Sell_Button/BuyButton");
        if (buybutton != null)
        {
            UIEventListener.Get(buybutton.gameObject).onClick = _OnClickBuyEquip;
        }
        mBuyIntroAnim = transform.Find("Animation/UI/BattleTeachShopPanel/Clone/Buy_Sell_Button/LabelAnimation").animation;
        lbBuyIntro = transform.Find("Animation/UI/BattleTeachShopPanel/Clone/Buy_Sell_Button/LabelAnimation/Label/Label").GetComponent<UILabel>();

        mShopBgAnim = transform.Find("Animation/UI/BattleTeachShopPanel/Bg").animation;
        mSelFingerAnim = transform.Find("Animation/UI/BattleTeachShopPanel/Clone/NormalPageRoot/Col_0/FingerAnim").animation;
        mBuyFingerAnim = transform.Find("Animation/UI/BattleTeachShopPanel/Clone/Buy_Sell_Button/FingerAnim").animation;
        #endregion

        // Camera anchor found by tag. updateBlood passes it to the health bar's ClipMesh on every
        // HP update.
        m_CameraRoot = GameObject.FindGameObjectWithTag("CameraRoot").transform;
        // The tower health bar is created once from a UI prefab and starts hidden. OnTargetChanged
        // shows it and moves it when a base or main tower is targeted.
        var asset = FS.LoadUI("UIPrefab/BattleView0613/TowerHp");
        towerGo = Instantiate(asset) as GameObject;
        towerGo.SetActive(false);
        m_towerGoSlider = towerGo.transform.Find("Bar").GetComponent<ClipMesh>();

    }
    private void InitAtlas()
    {
        TSingleton<DynamicAtlas>.GetInstance().InitBattleViewAtlas();
    }
    /// <summary>
    /// Waits fTime seconds of scaled time, then activates the joysticks.
    /// </summary>
    IEnumerator DelayInitTouch(float fTime)
    {
        yield return new WaitForSeconds(fTime);
        InitEasyTouch();
    }

    /// <summary>
    /// Activates joysticks "0" and "1" if they exist and points EasyTouch at the main camera, so
    /// touch input is read in that camera's view.
    /// </summary>
    private void InitEasyTouch()
    {
        if (EasyJoystickNGUI.Instance("0") != null)
        {
            EasyJoystickNGUI.Instance("0").isActivated = true;
        }
        if (EasyJoystickNGUI.Instance("1") != null)
        {
            EasyJoystickNGUI.Instance("1").isActivated = true;
        }
        EasyTouch.instance.easyTouchCamera = Camera.main;
    }
    private void InitListener()
    {

    }
    /// <summary>
    /// Undoes the two subscriptions made in _OnBattleStart and OnTargetChanged. The DynamicData
    /// check also covers a tower whose data was already released.
    /// </summary>
    void RemoveListener()
    {
        if (actor != null)
        {
            actor.RemovetargetChangeListener(OnTargetChanged);
        }
        if (towerActor != null && towerActor.DynamicData != null)
        {
            towerActor.DynamicData.RemoveDataChangeListener((int)HeroPropertyTypeDef.PropertyKeyType.PROP_CHARACTOR_CUR_HP, updateBlood);
        }
    }

    #region 单元-基地
    /// <summary>
    /// Shows the base hint text, looked up by ID from UIStringHelper. The string-named coroutine is
    /// stopped before it is restarted, so a second call within the wait restarts the hide timer
    /// instead of queueing two hides. StartCoroutine is skipped on an inactive object because Unity
    /// cannot run coroutines there; in that case the label stays shown.
    /// </summary>
    public void ShowBaseIntro()
    {
        if (lbBaseTowerIntro != null)
        {
            lbBaseTowerIntro.text = UIStringHelper.GetUIStringInfo(1101);
        }
        if (mBaseTowerAnim != null)
        {
            UIAnimationHelper.Instance.PlayAnimation(mBaseTowerAnim, strShowAnim, true, 1.0f);
            //延迟隐藏
            if (this.gameObject.activeSelf)
            {
                StopCoroutine("_WaitBaseTowerAnim");
                StartCoroutine("_WaitBaseTowerAnim", mBaseTowerAnim.animation[strShowAnim].length);

            }
        }
    }
    /// <summary>
    /// Same flow as ShowBaseIntro with a different text ID, on the same label and timer, so the two
    /// hints replace each other.
    /// </summary>
    public void ShowTowerIntro()
    {
        if (lbBaseTowerIntro != null)
        {
            lbBaseTowerIntro.text = UIStringHelper.GetUIStringInfo(1102);
        }
        if (mBaseTowerAnim != null)
        {
            UIAnimationHelper.Instance.PlayAnimation(mBaseTowerAnim, strShowAnim, true, 1.0f);
            //延迟隐藏
            if (this.gameObject.activeSelf)
            {
                StopCoroutine("_WaitBaseTowerAnim");
                StartCoroutine("_WaitBaseTowerAnim", mBaseTowerAnim.animation[strShowAnim].length);
            }
        }
    }
    #endregion

    #region 单元-角色控制
    /// <summary>
    /// When bWarn is true, only the joystick overlay is toggled, with no background, text or
    /// animation change. Otherwise the background follows bOpen, and the label slides in with the
    /// left-side show clip or out with the shared hide clip.
    /// </summary>
    public void TeachMove(bool bOpen, bool bWarn)
    {
        if (!bWarn)
        {
            if (objMoveJoystick != null)
            {
                objMoveJoystick.SetActive(bOpen);
            }
            //关闭背景
            SwitchBg(bOpen);

            string strText = string.Empty;
            strText = UIStringHelper.GetUIStringInfo(1103);
            if (lbMoveIntro != null)
            {
                lbMoveIntro.text = strText;
            }
            if (mMoveIntroAnim != null)
            {
                if (bOpen)
                {
                    UIAnimationHelper.Instance.PlayAnimation(mMoveIntroAnim, strLeftShowAnimName, true, 1.0f);
                }
                else
                {
                    UIAnimationHelper.Instance.PlayAnimation(mMoveIntroAnim, strHideAnim, true, 1.0f);
                }
            }
        }
        else
        {
            if (objMoveJoystick != null)
            {
                objMoveJoystick.SetActive(bOpen);
            }
        }
    }
    #endregion

    #region 单元-普通攻击
    /// <summary>
    /// One call sets up or tears down the attack gesture hint. For example, DragDown activates the
    /// overlay, switches the background on, sets text 1113 and plays the finger-down clip. None
    /// deactivates the overlay, stops the clip, zeroes both light alphas and leaves strIntro empty,
    /// so the label is cleared while the hide clip plays.
    /// </summary>
    public void TeachNormalAttack(NormalAttackType type)
    {
        if (objNormalAttack != null)
        {
            objNormalAttack.SetActive(type!=NormalAttackType.None);
        }
        //关闭背景
        SwitchBg(type != NormalAttackType.None);
        //先将特效隐藏
        if (mAttackAnim != null)
        {
            // Lights are faded to zero only on None, because a stopped clip leaves them at
            // whatever alpha it last set.
            if (type == NormalAttackType.None)
            {
                if(mAttackAnim.isPlaying)
                    mAttackAnim.Stop();
                if (wgtLight1 != null)
                {
                    wgtLight1.alpha = 0f;
                }
                if (wgtLight2 != null)
                {
                    wgtLight2.alpha = 0f;
                }
                
            }
        }
        //展示普通动画
        string strIntro = string.Empty;
        if (type == NormalAttackType.Attack)
        {
            strIntro = UIStringHelper.GetUIStringInfo(1110);
            //显示动画
            if (mAttackAnim != null)
            {
                UIAnimationHelper.Instance.PlayAnimation(mAttackAnim, strAttackAnimName, true, 1.0f);
            }
        }
        else if (type == NormalAttackType.DragDown)
        {
            strIntro = UIStringHelper.GetUIStringInfo(1113);
            //显示动画
            if (mAttackAnim != null)
            {
                UIAnimationHelper.Instance.PlayAnimation(mAttackAnim, strDragDownAnimName, true, 1.0f);
            }
        }
        else if (type == NormalAttackType.DrayUp)
        {
            strIntro = UIStringHelper.GetUIStringInfo(1122);
            //显示动画
            if (mAttackAnim != null)
            {
                UIAnimationHelper.Instance.PlayAnimation(mAttackAnim, strDragUpAnimName, true, 1.0f);
            }
        }
        if (lbAttackIntro != null)
        {
            lbAttackIntro.text = strIntro;
        }
        // Every non-None type uses the same label show clip; only the finger clip differs.
        if (type != NormalAttackType.None)
        {
            if (mAttackIntroAnim != null)
            {
                UIAnimationHelper.Instance.PlayAnimation(mAttackIntroAnim, strShowAnim, true, 1.0f);
            }
        }
        else
        {
            if (mAttackIntroAnim != null)
            {
                UIAnimationHelper.Instance.PlayAnimation(mAttackIntroAnim, strHideAnim, true, 1.0f);
            }
        }
    }
    #endregion

    #region 单元-技能
    /// <summary>
    /// 升级技能
    /// </summary>
    /// <param name="bOpen"></param>
    public void TeachLevelUpSkill(bool bOpen)
    {
        if (objSkillLevelUp != null)
        {
            objSkillLevelUp.SetActive(bOpen);
        }
        if (mSkillLevelUpAnim != null)
        {
            if (bOpen)
            {
                //关闭背景
                SwitchBg(bOpen);

                string strText = string.Empty;
                strText = UIStringHelper.GetUIStringInfo(1118);
                if (lbLevelUpSkillIntro != null)
                {
                    lbLevelUpSkillIntro.text = strText;
                }
                UIAnimationHelper.Instance.PlayAnimation(mSkillLevelUpAnim, strShowAnim, true, 1.0f);

            }
            else
            {
                UIAtlas skillAtlas = TSingleton<DynamicAtlas>.GetInstance().GetAtlas(UIPrefabManager.UIDefine["BattleDynamicAtlas"]);
                if(spSkillCloneIcon != null && skillAtlas != null)
                {
                    // The atlas is assigned before the sprite name so that the name is looked up
                    // in the right atlas.
                    spSkillCloneIcon.atlas = skillAtlas;
                    spSkillCloneIcon.spriteName = "21403";
                }
                if(spSkillIcon != null && skillAtlas != null)
                {
                    spSkillIcon.atlas = skillAtlas;
                    spSkillIcon.spriteName = "21403";
                }
                if(objSkill != null)
                {
                    objSkill.SetActive(true);
                }
                UIAnimationHelper.Instance.PlayAnimation(mSkillLevelUpAnim, strHideAnim, true, 1.0f);
            }
        }
    }
    /// <summary>
    /// 释放技能
    /// </summary>
    public void TeachUseSkill(bool bOpen)
    {
        if (bOpen)
        {
            if (objUseSkillAnim != null)
            {
                objUseSkillAnim.SetActive(true);
            }
            if (objSkillIcon != null)
            {
                objSkillIcon.SetActive(false);
            }
            //设置文字
            string strText = string.Empty;
            strText = UIStringHelper.GetUIStringInfo(1119);
            if (lbUseSkillIntro != null)
            {
                lbUseSkillIntro.text = strText;
            }
            if (mUseSkillIntroAnim != null)
            {
                UIAnimationHelper.Instance.PlayAnimation(mUseSkillIntroAnim, strShowAnim, true, 1.0f);
            }
        }
        else
        {
            if (objSkill != null)
            {
                objSkill.SetActive(false);
            }
            SwitchBg(false);
        }
    }
    #endregion

    #region 单元-商店
    /// <summary>
    /// Toggles the shop-button overlay and the background together. The label is set and animated
    /// only when opening; closing simply deactivates the overlay with its label.
    /// </summary>
    public void TeachShop(bool bOpen)
    {
        if (objShop != null)
        {
            objShop.SetActive(bOpen);
        }
        SwitchBg(bOpen);
        if (bOpen)
        {
            string strText = string.Empty;
            strText = UIStringHelper.GetUIStringInfo(1137);
            if (lbShopIntro != null)
            {
                lbShopIntro.text = strText;
            }
            if(mShopIntroAnim != null)
            {
                UIAnimationHelper.Instance.PlayAnimation(mShopIntroAnim, strLeftShowAnimName, true,1.0f);
            }
        }
    }

    /// <summary>
    /// Opening plays the shop background clip, shows the cloned cell and moves it onto the real
    /// first slot's HideNode so taps line up with the real list. It then fills the icon, name and
    /// price from the fixed item ID; the price comes from BattleShopManager for the current active
    /// hero. Closing hides the cell and the buy button, and the background clip is played with the
    /// flag false.
    /// </summary>
    public void TeachBuyEquip(bool bOpen)
    {
        if (mShopBgAnim != null)
        {
            UIAnimationHelper.Instance.PlayAnimation(mShopBgAnim, strShopAnimName, bOpen, 1.0f);
        }

        if (bOpen)
        {
            //添加第一件装备到界面上
            if (objEquip != null)
            {
                objEquip.SetActive(true);
            }
            //设置装备的坐标
            if (cloneEquip != null && transFirstEquip != null)
            {
                cloneEquip.position = transFirstEquip.Find("HideNode").position;
            }
            BattleProp data = TSingleton<BattlePropManager>.GetInstance().GetData(DLJ_ITEM_ID);
            if (data != null)
            {
                if (spEquipIcon != null)
                {
                    spEquipIcon.spriteName = data.Icon;
                }
                if (lbEquipName != null)
                {
                    lbEquipName.text = data.Name;
                }
                // The whole ItemPriceArg is read, but only its GoldPrice is shown.
                ItemPriceArg itemPriceArg = TSingleton<BattleShopManager>.GetInstance().GetItemSellPrice(DLJ_ITEM_ID, BvEventProcess.Instance.CurActiveHero.InstanceID, null);
                int price = itemPriceArg.GoldPrice;
                if (lbEquipPrice != null)
                {
                    lbEquipPrice.text = price.ToString();
                }
            }

            //显示添加装备的动画
            string strText = string.Empty;
            strText = UIStringHelper.GetUIStringInfo(1138);
            if (lbEquipIntro != null)
            {
                lbEquipIntro.text = strText;
            }
            if (mEquipIntroAnim != null)
            {
                UIAnimationHelper.Instance.PlayAnimation(mEquipIntroAnim, strLeftShowAnimName, true, 1.0f);
            }

            if (mSelFingerAnim != null)
            {
                UIAnimationHelper.Instance.PlayAnimation(mSelFingerAnim, clickFingerAnimName, true, 1.0f);
            }
        }
        else
        {
            if (objEquip != null)
            {
                objEquip.SetActive(false);
            }
            if (objBuyButton != null)
            {
                objBuyButton.SetActive(false);
            }
        }
    }
    #endregion

    /// <summary>
    /// The bOpen flag is passed to UIAnimationHelper together with the same clip, so one clip both
    /// opens and closes the background.
    /// </summary>
    public void SwitchBg(bool bOpen)
    {
        if (mBgAnimation != null)
        {
            UIAnimationHelper.Instance.PlayAnimation(mBgAnimation, strBgAnimName, bOpen, 1.0f);
        }
    }
    /// <summary>
    /// Keeps the hint on screen for the show clip's length plus 2.5 seconds. For a 0.5 second clip,
    /// the hide clip starts 3 seconds after the show.
    /// </summary>
    IEnumerator _WaitBaseTowerAnim(float waitTime)
    {
        yield return new WaitForSeconds(waitTime + 2.5f);
        UIAnimationHelper.Instance.PlayAnimation(mBaseTowerAnim, strHideAnim, true, 1.0f);
    }

    /// <summary>
    /// Deactivates the shop background and disables its collider, then hides the shop panel if one
    /// was opened through the shop button.
    /// </summary>
    public void HideShop()
    {
        if(mShopBgAnim != null)
        {
            mShopBgAnim.gameObject.SetActive(false);
            mShopBgAnim.gameObject.collider.enabled = false;
        }
        if(mShopPanel != null)
        {
            mShopPanel.Hide();
        }
        
    }

    /// <summary>
    /// Enables or disables the shop button's collider, so clicks reach _OnClickShopButton only
    /// while it is on.
    /// </summary>
    public void SetShopState(bool bOpen)
    {
        if (BattleShopButton != null)
        {
            BattleShopButton.collider.enabled = bOpen;
        }
    }
    public void IntroCheckOK(bool bFinish)
    {
    }


    /// <summary>
    /// Hides the green frame and the finish mark so that a new objective starts unchecked.
    /// </summary>
    void ResetIntroState()
    {
        if (objIntroFrameFinish != null)
        {
            objIntroFrameFinish.SetActive(false);
        }
        if (objIntroFinish != null)
        {
            objIntroFinish.SetActive(false);
        }
    }

    #region 设置技能栏透明度(在教程过程中玩家不能再放技能)
    public void SetNormalAttackState(float alpha)
    {
        if (wgtNormalAttack != null)
        {
            wgtNormalAttack.alpha = alpha;
        }
    }

    #endregion

    #region 获取技能影响物体
    /// <summary>
    /// 获取使用技能教程的动画物体
    /// </summary>
    /// <returns></returns>
    public GameObject GetUseSkillObject()
    {
        if (objUseSkillAnim != null)
        {
            return objUseSkillAnim;
        }
        return null;
    }
    #endregion


    //显示、更新单元剧情
    public void ShowTeachIntro(IntroType type, string title, string content)
    {
        IntroContent = content;
        IntroTitle = title;
        if (mCurrentIntroType == IntroType.None)
        {
            if (type == IntroType.Normal)
            {
                objGoalIntro.SetActive(false);
                if (lbTitle != null)
                {
                    lbTitle.text = title;
                }
                if (lbIntro != null)
                {
                    lbIntro.text = content;
                }
            }
            else if (type == IntroType.Goal)
            {
                ResetIntroState();
                objGoalIntro.SetActive(true);
                if (lbTitle != null)
                {
                    lbTitle.text = title;
                }
                if (lbIntro != null)
                {
                    lbIntro.text = content;
                }
            }
            if (mIntroAnim != null)
            {
                UIAnimationHelper.Instance.PlayAnimation(mIntroAnim, strIntroShowAnimName, true, 1.0f);
                bIntroShow = true;

                //播放单元剧情打开音效
                TSingleton<AudioController>.GetInstance().PlayAudio(IntroShowAudioID);
            }
        }
        //播放关闭动画
        else if (mCurrentIntroType == IntroType.Normal)
        {
            if (type == IntroType.None)
            {
                if (mIntroAnim != null)
                {
                    UIAnimationHelper.Instance.PlayAnimation(mIntroAnim, strIntroShowAnimName, false, 1.0f);
                    bIntroShow = false;
                    //隐藏特效
                    PlayIntroEffect(false);

                    //播放单元剧情关闭音效
                    TSingleton<AudioController>.GetInstance().PlayAudio(IntroHideAudioID);
                }
            }
            else if (type == IntroType.Normal)
            {
                if (lbTitle != null)
                {
                    lbTitle.text = title;
                }
                if (lbIntro != null)
                {
                    lbIntro.text = content;
                }
                if (mIntroAnim != null)
                {
                    UIAnimationHelper.Instance.PlayAnimation(mIntroAnim, switchIntroAnimName, true, 1.0f);
                }
            }
            else if (type == IntroType.Goal)
            {
                ResetIntroState();
                objGoalIntro.SetActive(true);
                if (lbTitle != null)
                {
                    lbTitle.text = title;
                }
                if (lbIntro != null)
                {
                    lbIntro.text = content;
                }
            }
        }
        //播放小目标动画
        else if (mCurrentIntroType == IntroType.Goal)
        {
            // Runs only on an active object, where Unity can start coroutines. Any earlier finish
            // sequence is stopped first, so only the latest request is applied.
            if (this.gameObject.activeSelf)
            {
                StopCoroutine("_WaitIntroCheck");
                StartCoroutine("_WaitIntroCheck", type);
            }

        }
        mCurrentIntroType = type;
    }

    /// <summary>
    /// Plays the finish clip and sound, waits the clip's length, then applies the requested state
    /// from the stored title and content. If mIntroAnim is missing, nothing waits and the state
    /// change happens at once. Going to Goal resets the check and plays the switch clip, but the
    /// goal node stays as it was.
    /// </summary>
    IEnumerator _WaitIntroCheck(IntroType type)
    {
        if (mIntroAnim != null)
        {
            UIAnimationHelper.Instance.PlayAnimation(mIntroAnim, IntroFinishAnimName, true, 1.0f);

            //播放完成音效
            TSingleton<AudioController>.GetInstance().PlayAudio(IntroFinishAudioID);
            yield return new WaitForSeconds(mIntroAnim.animation[IntroFinishAnimName].length);

        }


        if (type == IntroType.None)
        {
            if (mIntroAnim != null)
            {
                UIAnimationHelper.Instance.PlayAnimation(mIntroAnim, strIntroShowAnimName, false, 1.0f);
                bIntroShow = false;
                PlayIntroEffect(false);

                TSingleton<AudioController>.GetInstance().PlayAudio(IntroHideAudioID);

            }
        }
        else if (type == IntroType.Normal)
        {
            objGoalIntro.SetActive(false);
            if (lbTitle != null)
            {
                lbTitle.text = IntroTitle;
            }
            if (lbIntro != null)
            {
                lbIntro.text = IntroContent;
            }
            if (mIntroAnim != null)
            {
                UIAnimationHelper.Instance.PlayAnimation(mIntroAnim, switchIntroAnimName, true, 1.0f);
            }
        }
        else if (type == IntroType.Goal)
        {
            ResetIntroState();
            if (lbTitle != null)
            {
                lbTitle.text = IntroTitle;
            }
            if (lbIntro != null)
            {
                lbIntro.text = IntroContent;
            }
            if (mIntroAnim != null)
            {
                UIAnimationHelper.Instance.PlayAnimation(mIntroAnim, switchIntroAnimName, true, 1.0f);
            }
        }
    }

    //播放箭头特效
    public void PlayIntroEffect(bool bPlay)
    {
        if (objIntroEffect != null)
        {
            //打开指示箭头(处于打开的状态)
            if (bPlay && bIntroShow)
            {
                objIntroEffect.SetActive(bPlay);
            }
            //直接关闭
            else if (!bPlay)
            {
                objIntroEffect.SetActive(bPlay);
            }
        }
    }

    /// <summary>
    /// Ignored until the battle has an active hero. Otherwise it activates the shop panel, caches
    /// its BattleShopPanel for HideShop, shows it and re-enables the shop background's collider.
    /// </summary>
    void _OnClickShopButton(GameObject go)
    {
        if (BvEventProcess.Instance.CurActiveHero == null)
            return;

        if (objShopPanel != null)
        {
            objShopPanel.SetActive(true);
            mShopPanel = objShopPanel.GetComponent<BattleShopPanel>();
            mShopPanel.Show();
            if (mShopBgAnim != null)
            {
                mShopBgAnim.gameObject.collider.enabled = true;
            }
        }
    }

    /// <summary>
    /// Passes the tap to the real first slot as an OnClickSlot message carrying its HideNode.
    /// DontRequireReceiver means no error is raised if nothing handles it. It then swaps the select
    /// hints for the buy button and its hints, and raises OnSelectEquip last.
    /// </summary>
    void _OnClickFirstEquip(GameObject go)
    {
        if (transFirstEquip != null)
        {
            if (transFirstEquip != null)
            {
                transFirstEquip.SendMessage("OnClickSlot", transFirstEquip.Find("HideNode").gameObject,SendMessageOptions.DontRequireReceiver);
            }
        }
        if (mEquipIntroAnim != null)
        {
            mEquipIntroAnim.gameObject.SetActive(false);
        }
        if (mSelFingerAnim != null)
        {
            mSelFingerAnim.gameObject.SetActive(false);
        }
        if (objBuyButton != null)
        {
            objBuyButton.SetActive(true);
        }

        //买装备动画
        string strText = string.Empty;
        strText = UIStringHelper.GetUIStringInfo(1139);
        if (lbBuyIntro != null)
        {
            lbBuyIntro.text = strText;
        }

        if (mBuyIntroAnim != null)
        {
            UIAnimationHelper.Instance.PlayAnimation(mBuyIntroAnim, strShowAnim, true, 1.0f);
        }

        if (mBuyFingerAnim != null)
        {
            UIAnimationHelper.Instance.PlayAnimation(mBuyFingerAnim, clickFingerAnimName, true, 1.0f);
        }

        if (OnSelectEquip != null)
        {
            OnSelectEquip();
        }

    }

    /// <summary>
    /// Passes the cloned buy tap to the real Buy_Sell_Button as an OnClickBuy message carrying its
    /// BuyButton child.
    /// </summary>
    void _OnClickBuyEquip(GameObject go)
    {
        Debug.Log("xxxxxxxxx");
        Debug.Log(transShopBuy);
        if (transShopBuy != null)
        {
            transShopBuy.SendMessage("OnClickBuy", transShopBuy.Find("BuyButton").gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }
    /// <summary>
    /// A null argument keeps any earlier actor. The target-change listener is then added to
    /// whichever actor is stored.
    /// </summary>
    public void _OnBattleStart(DynamicCharactor mactor)
    {

        if (mactor != null)
        {
            actor = mactor;
        }
        if (actor != null)
        {
            actor.AddTargetChangeListener(OnTargetChanged);
        }


    }
    /// <summary>
    /// The old tower's HP listener is removed before the new target is examined, so at most one
    /// tower feeds updateBlood. A base is shown at normal scale and a main tower is stretched to
    /// 1.5 on x and z. Any other target, or none, hides the bar. The fill is not set here; it
    /// changes only when updateBlood runs on the next HP change.
    /// </summary>
    void OnTargetChanged(DynamicCharactor Cur, DynamicCharactor Last)
    {
        if (towerActor != null)
        {
            if (towerActor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.RELIVE_MAIN || towerActor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.MAIN_TOWER)
            {
                towerActor.DynamicData.RemoveDataChangeListener((int)HeroPropertyTypeDef.PropertyKeyType.PROP_CHARACTOR_CUR_HP, updateBlood);
                towerActor = null;
            }
        }
        if (Cur != null)
        {
            if (Cur.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.RELIVE_MAIN)
            {
                towerGo.SetActive(true);
                towerActor = Cur;
                towerActor.DynamicData.AddDataChangeListener((int)HeroPropertyTypeDef.PropertyKeyType.PROP_CHARACTOR_CUR_HP, updateBlood);
                Transform target = towerActor.findUserTransform("Dummy_foot");
                towerGo.transform.position = target.position;
                towerGo.transform.localScale = Vector3.one;
            }
            else if (Cur.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.MAIN_TOWER)
            {
                towerGo.SetActive(true);
                towerActor = Cur;
                towerActor.DynamicData.AddDataChangeListener((int)HeroPropertyTypeDef.PropertyKeyType.PROP_CHARACTOR_CUR_HP, updateBlood);
                Transform target = towerActor.findUserTransform("Dummy_foot");
                towerGo.transform.position = target.position;
                //最大的塔
                towerGo.transform.localScale = new Vector3(1.5f, 1f, 1.5f);
            }
            else
            {
                towerGo.SetActive(false);
            }
        }
        else
        {
            towerGo.SetActive(false);
        }
    }
    /// <summary>
    /// Ignores the callback's arguments and reads current and max HP again from the tower's data,
    /// returning early if either is missing. The fill maps HP onto 0.1 to 0.9; for example, 500 of
    /// 1000 gives 0.8 * 0.5 + 0.1 = 0.5. The multiplication by 0.8F makes the division float, and a
    /// max of zero or less becomes 1 so the division cannot fail. At 0 HP the bar is hidden.
    /// </summary>
    void updateBlood(int cur, int last)
    {
        if (towerActor == null || towerActor.DynamicData == null)
        {
            return;
        }

        int value;
        if (!towerActor.DynamicData.GetValue((int)HeroPropertyTypeDef.PropertyKeyType.PROP_CHARACTOR_CUR_HP, out value))
        {
            return;
        }

        int maxValue ;
        if (!towerActor.DynamicData.GetValue((int)HeroPropertyTypeDef.PropertyKeyType.PROP_CHARACTOR_MAX_HP, out maxValue))
        {
            return;
        }
        if (maxValue <= 0)
            maxValue = 1;
        m_towerGoSlider.FilledFill(0.8F * value / maxValue + 0.1f);
        if (value == 0)
        {
            towerGo.SetActive(false);
        }
        m_towerGoSlider.cameraRoot = m_CameraRoot;
    }


    /// <summary>
    /// 切换指引动画效果
    /// </summary>
    #region 多语言切换图片处理
    [SerializeField]
    //语言提示图集指针
    UITexture mSwitchHeroTex;
    [SerializeField]
    UITexture mSwitchSoldierTex;

    [SerializeField]
    //简体中文语言图集
    Texture2D mSwitchTexChs;
    [SerializeField]
    //英文语言图集
    Texture2D mSwitchTexEn;
    [SerializeField]
    //繁体中文
    Texture2D mSwitchTexCHT;
    [SerializeField]
    //日文
    Texture2D mSwitchTexJa;
    [SerializeField]
    //韩文
    Texture2D mSwitchTexKo;



    [SerializeField]
    UITexture mSwitchHeroClone;
    [SerializeField]
    UITexture mSwitchSoldierClone;

    #endregion
    /// <summary>
    /// Picks the texture for the current language ID. Default, simplified Chinese and any unlisted
    /// language use the simplified Chinese texture, and so does a language whose slot is empty. The
    /// chosen texture is applied to each of the four picture widgets that exists; the bool test on
    /// a Unity object also skips destroyed ones.
    /// </summary>
    private void ShowSwitchTexture()
    {
        Texture2D tex = null;
        LanguageType type = (LanguageType)TSingleton<LanguageManager>.GetInstance().GetCurLanguageId();
        switch (type)
        {
            case LanguageType.LANGUAGETYPE_DEFAULT:
            case LanguageType.LANGUAGETYPE_CN:
                tex = mSwitchTexChs;
                break;
            case LanguageType.LANGUAGETYPE_EN:
                tex = mSwitchTexEn;
                break;
            case LanguageType.LANGUAGETYPE_TW:
                tex = mSwitchTexCHT;
                break;
            case LanguageType.LANGUAGETYPE_JP:
                tex = mSwitchTexJa;
                break;
            case LanguageType.LANGUAGETYPE_KR:
                tex = mSwitchTexKo;
                break;
            default:
                tex = mSwitchTexChs;
                break;
        }

        //默认中文图集
        if (tex == null)
        {
            tex = mSwitchTexChs;
        }

        if (mSwitchHeroTex)
        {
            mSwitchHeroTex.mainTexture = tex;
        }
        if (mSwitchSoldierTex)
        {
            mSwitchSoldierTex.mainTexture = tex;
        }

        if (mSwitchHeroClone)
        {
            mSwitchHeroClone.mainTexture = tex;
        }
        if (mSwitchSoldierClone)
        {
            mSwitchSoldierClone.mainTexture = tex;
        }
    }

    /// <summary>
    /// Default sound IDs for showing, hiding and finishing the story panel, passed to
    /// AudioController. Field initialisers run before Awake, so values copied from
    /// XDataBattleTeachViewRoot replace these.
    /// </summary>
    int IntroShowAudioID = 80008;
    int IntroHideAudioID = 80011;
    int IntroFinishAudioID = 80010;
}
