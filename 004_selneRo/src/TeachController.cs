/*
 * Runs a scripted tutorial battle as a linear state machine over TeachStep. Awake reads optional
 * tuning from an XDataTeachController on the same object, finds scene colliders and fire walls,
 * and subscribes to touch, level, UI and connection events. OnNotifyStartCreate spawns the
 * player's hero, and _InitTeachState then waits out the entrance camera and enters Move. Per-frame
 * checks in Update and event handlers for damage, death, target change, skill level, skill CD,
 * shop and bag slots detect progress and call _OnFinishStep. That method reports progress, tears
 * down the finished step, prepares the next one through _NextTeachStep, and then assigns
 * CurrentStep, whose setter resets the per-step timers and stores the step in UserData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using cybeZo;
using galvaTra.Audio;
using galvaTra.MemCache.GameObjectCachePool;
using selneRo.GameLogic.UILogic;
using selneRo.Project.UIScript;
using selneRo.Project.Helper;
using selneRo.Project.Assets.Scripts.AIObject;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Actor;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.Helper;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag;
using selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.ConcreateBag;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.RemoteScript;
using selneRo.Project.Assets.Scripts.UIDataManager;
using ActorRoleType = evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE;
using RequestSource = selneRo.Project.Assets.Scripts.LevelScript.Actor.ActionFSM.RequestSource;
using HeroSkillModel = selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor.HeroSkillModel;

/// <summary>
/// A MonoBehaviour whose lifetime bounds most subscriptions: _InitListener subscribes from Awake
/// and _RemoveListener unsubscribes from OnDestroy. Progress is mirrored into the UserData
/// singleton so other code can read the current step.
/// </summary>
public class TeachController : MonoBehaviour
{
    #region 变量定义
    /// <summary>
    /// Server-side step id for the whole tutorial being done. _OnSendTeachStep maps TeachStep.Max
    /// to it, and _DelayShowTeachFinish compares UserData.FinishTeachStep against it to decide
    /// between showing the exit message and reporting completion.
    /// </summary>
    public const int MAX_TEACH_STEP = 200;

    /// <summary>
    /// 新手引导枚举
    /// </summary>
    public enum TeachStep
    {
        /// <summary>
        /// Member order is significant. The code compares steps with &lt; and &gt;, and the
        /// CurrentStep setter derives nextStep as currentStep + 1, so inserting or reordering
        /// members changes the flow. For example, Move is 1, MoveBattle is 4 and StartBattle is 15.
        /// </summary>
        None = 0,
        Move,                         //摇杆移动
        MoveBase,                     //移动到基地
        MoveTower,                    //移动到塔
        MoveBattle,                   //移动到战场
        AttackSoldier,                //普攻小兵
        SwitchSoldier,                //拖拽切换小兵
        KillSoldier,                  //点杀小兵
        LevelUpSkill,                 //升级技能
        UseSkill,                     //使用技能
        OpenShop,                     //打开商店
        SelectEquip,                  //查看装备
        BuyEquip,                     //购买装备
        SwitchHero,                   //切换英雄
        KillHero,                     //点杀英雄
        StartBattle,                  //开始大战
        /// <summary>
        /// End marker. The setter stops deriving nextStep once this value is reached, _OnFinishStep
        /// refuses to finish it, and _OnSendTeachStep reports it as MAX_TEACH_STEP.
        /// </summary>
        Max
    }

    /// <summary>
    /// 当前新手步骤
    /// </summary>
    public TeachStep CurrentStep {
        get { return this.currentStep; }
        // Every assignment restarts the per-step bookkeeping, even when the same step is assigned
        // again. bStepWarn is not reset here; _OnFinishStep clears it before assigning.
        private set
        {
            // Clearing bFinish lets _CheckStepState start warning for the new step. _OnFinishStep
            // sets bFinish to true just before this setter runs, so outside that method it is
            // normally false.
            currentStep = value;
            bFinish = false;
            // Both timers restart now. The visual warning therefore fires UnFinishTime seconds
            // after the step begins, and the first audio nag fires UnFinishAudioWarnTime seconds
            // after it begins.
            fStepTime = Time.time;
            fStepWarnTime = Time.time;
            // Stores the step as its enum number, for example 5 for AttackSoldier. _ReturnHall
            // writes 0 back here when returning online.
            UserData userData = TSingleton<UserData>.GetInstance();
            userData.TeachStep = (int)currentStep;
            // nextStep is precomputed as the enum successor, so setting AttackSoldier (5) makes
            // nextStep SwitchSoldier (6). Assigning Max leaves nextStep at its previous value.
            if (currentStep < TeachStep.Max)
            {
                nextStep = currentStep + 1;
            }
        }
    }

    /// <summary>
    /// 基地碰撞墙的警告范围
    /// </summary>
    private const float BASE_RADIUS = 1f;
    /// <summary>
    /// 塔碰撞墙的警告范围
    /// </summary>
    private const float TOWER_RADIUS = 1f;
    /// <summary>
    /// 战场碰撞墙的警告范围
    /// </summary>
    private const float BATTLE_RADIUS = 1f;
    /// <summary>
    /// 到达目标位置的判定范围
    /// </summary>
    private const float WALL_RADIUS = 1f;
    /// <summary>
    /// 闯入镜头的默认时间
    /// </summary>
    private const float CAMERA_ENTER_TIME = 8.5f;

    /// <summary>
    /// 碎墙警告
    /// </summary>
    private string crackWallWarn = UIStringHelper.GetUIStringInfo(1143);
    /// <summary>
    /// 警告时间
    /// </summary>
    private float fCrackWarnTime = 0;
    /// <summary>
    /// 释放闯入镜头的相机最大时间
    /// </summary>
    private float fEnterCameraTime;
    /// <summary>
    /// 当前镜头对准的英雄的实例ID
    /// </summary>
    private int iActiveHeroInstanceId;
    /// <summary>
    /// 死亡判断小兵的次数
    /// </summary>
    private int iSoldierDeadCount = 0;
    /// <summary>
    /// 攻击小兵的次数
    /// </summary>
    private int iAttackSoldierCount = 0;
    /// <summary>
    /// 小兵的ID
    /// </summary>
    private const int SOLDIER_ROLE_ID = 31001;
    /// <summary>
    /// 大宝剑道具的ID
    /// </summary>
    private const int DLJ_ITEM_ID = 112001;
    /// <summary>
    /// 当前步骤开始的时间
    /// </summary>
    private float fCurrentStepStartTime = 0;
    /// <summary>
    /// 摇杆移动的时间
    /// </summary>
    private float fMoveTime = 0;
    /// <summary>
    /// 警告摇杆不动的时间
    /// </summary>
    private float UnMoveTime;
    /// <summary>
    /// 新手步骤执行的检测时间
    /// </summary>
    private float UnFinishTime;
    /// <summary>
    /// 新手步骤执行的音效警告时间
    /// </summary>
    private float UnFinishAudioWarnTime;
    /// <summary>
    /// 警告搜索碰撞墙时间
    /// </summary>
    private float CrackWallWarnTime;
    /// <summary>
    /// 新手步骤执行时间
    /// </summary>
    private float fStepTime;
    /// <summary>
    /// 新手步骤执行的警告时间
    /// </summary>
    private float fStepWarnTime;
    /// <summary>
    /// 基地碰撞盒
    /// </summary>
    private Collider mBaseCollider;
    /// <summary>
    /// 塔的碰撞盒
    /// </summary>
    private Collider mTowerCollider;
    /// <summary>
    /// 战场的碰撞盒
    /// </summary>
    private Collider mBattleCollider;
    /// <summary>
    /// 基地的火墙
    /// </summary>
    private GameObject objBaseFireWall;
    /// <summary>
    /// 塔的火墙
    /// </summary>
    private GameObject objTowerFireWall;
    /// <summary>
    /// 战场的火墙
    /// </summary>
    private GameObject objBattleFireWall;
    /// <summary>
    /// 基地火墙的变换
    /// </summary>
    private Transform transBaseFireWall;
    /// <summary>
    /// 塔的火墙的变换
    /// </summary>
    private Transform transTowerFireWall;
    /// <summary>
    /// 战场的火墙的变换
    /// </summary>
    private Transform transBattleFireWall;
    /// <summary>
    /// 箭头特效的对象
    /// </summary>
    private GameObject mArrowObject;
    /// <summary>
    /// 箭头特效的预制
    /// </summary>
    private GameObject mArrowPrefab;
    /// <summary>
    /// 箭头特效的变换
    /// </summary>
    private Transform mTransArrow;
    /// <summary>
    /// 箭头特效的资源路径
    /// </summary>
    private string mArrowPrefabPath = "Effect/Common/newplayer_arrow";
    /// <summary>
    /// 箭头特效的位置
    /// </summary>
    private Vector3 mArrowPosition = new Vector3(0, 0.6f, 0);
    /// <summary>
    /// 标记特效的对象
    /// </summary>
    private GameObject mMarkObject;
    /// <summary>
    /// 标记的预制
    /// </summary>
    private GameObject mMarkPrefab;
    /// <summary>
    /// 标记特效的位置
    /// </summary>
    private Vector3 mMarkPosition = new Vector3(0, 0.6f, 0);
    /// <summary>
    /// 标记特效的变换
    /// </summary>
    private Transform mTransMark;
    /// <summary>
    /// 标记特效的资源路径
    /// </summary>
    private string MarkPrefabPath = "Effect/Common/newplayer_arrow2";
    /// <summary>
    /// 技能指示特效的父节点
    /// </summary>
    private GameObject skillEffectObj;
    /// <summary>
    /// 技能指示特效的预制
    /// </summary>
    private GameObject skillEffectPrefab;
    /// <summary>
    /// 技能指示特效的位置
    /// </summary>
    private Vector3 skillEffectPosition = new Vector3(0, 0.6f, 0);
    /// <summary>
    /// 技能指示特效的变换
    /// </summary>
    private Transform skillEffectTrans;
    /// <summary>
    /// 技能指示特效的动画播放器
    /// </summary>
    private Animation skillEffectAnim;
    /// <summary>
    /// 技能指示特效的动画回调
    /// </summary>
    private AnimatedCallback mAnimatedCallback;
    /// <summary>
    /// 技能特效的资源路径
    /// </summary>
    private string SkillEffectPath = "Effect/SkillSelectEffect/skillplane_teach";
    /// <summary>
    /// 技能指示特效的动画名字
    /// </summary>
    private string skillEffectAnimName = "skillplane_teach";

    /// <summary>
    /// 摇杆是否有在移动
    /// </summary>
    private bool bMove = false;
    /// <summary>
    /// 新手步骤是否达成
    /// </summary>
    private bool bFinish = false;
    /// <summary>
    /// 当前激活的英雄变换组件
    /// </summary>
    private Transform mTransActiveHero;
    /// <summary>
    /// 英雄的初始化位置信息
    /// </summary>
    private Vector3 mHeroInitPosition;
    /// <summary>
    /// 基地的位置信息
    /// </summary>
    private Vector3 mBasePosition;
    /// <summary>
    /// 基地的警戒位置信息
    /// </summary>
    private Vector3 mBaseTagPosition;
    /// <summary>
    /// 炮塔的位置信息
    /// </summary>
    private Vector3 mTowerPosition;
    /// <summary>
    /// 炮塔的警戒位置信息
    /// </summary>
    private Vector3 mTowerTagPosition;
    /// <summary>
    /// 战线的标记位置信息
    /// </summary>
    private Vector3 mBattleTagPosition = new Vector3(-13, 0, -4);
    /// <summary>
    /// 背包对象
    /// </summary>
    private PlayerBag mHeroBag;
    /// <summary>
    /// 是否移动警告
    /// </summary>
    private bool bMoveWarn = false;
    /// <summary>
    /// 新手步骤结果的警告
    /// </summary>
    private bool bStepWarn = false;
    /// <summary>
    /// 警告碰撞墙
    /// </summary>
    private bool bCrackWarn = false;
    /// <summary>
    /// 重创
    /// </summary>
    private bool bReCreate = false;
    /// <summary>
    /// 有使用技能
    /// </summary>
    private bool bUseSkill = false;
    /// <summary>
    /// 购买装备
    /// </summary>
    private bool bBuyEquip = false;
    /// <summary>
    /// 当前的步骤
    /// </summary>
    private TeachStep currentStep;
    /// <summary>
    /// 下个步骤
    /// </summary>
    private TeachStep nextStep;
    /// <summary>
    /// 上个步骤
    /// </summary>
    private TeachStep achieveStep;
    /// <summary>
    /// 我的角色
    /// </summary>
    private DynamicCharactor mMyActor;
    /// <summary>
    /// 技能模型
    /// </summary>
    private HeroSkillModel mSkillModel;
    //创建的角色实例
    private DynamicCharactor actor1;
    /// <summary>
    /// actor1 to actor3 are overwritten by each _Create* helper for the step being set up. At
    /// StartBattle, the actor2 left from _CreateCharactorsForHero (role 211) is hidden and
    /// recycled.
    /// </summary>
    private DynamicCharactor actor2;
    private DynamicCharactor actor3;
    //引导过程数据
    private List<DynamicCharactor> mListActor = new List<DynamicCharactor>();
    //引导数据
    private TeachParam mTeachInfo;
    //断线重连
    private bool bReconnecting;
    //音效类型ID
    private int MoveAudioID;
    /// <summary>
    /// These ids and the timing thresholds are filled only in Awake from XDataTeachController.
    /// Without that component they stay 0, and _PlayTeachAudio still passes 0 to PlayAudio after
    /// stopping the current sound.
    /// </summary>
    private int AttackSoldierAudioID;
    private int SwitchSoldierAudioID;
    private int LevelUpAudioID;
    private int UseSkillAudioID;
    private int OpenShopAudioID;
    private int ShowEquipAudioID;
    private int BuyEquipAudioID;
    private int SwitchHeroAudioID;
    private int StartBattleAudioID;
    private int WinReasonAudioID;
    /// <summary>
    /// The *WarnAudioID values are played only by the repeating nag in _CheckStepState. For
    /// OpenShop, SelectEquip and BuyEquip that nag reuses the intro clips instead.
    /// </summary>
    private int MoveWarnAudioID;
    private int AttackWarnAudioID;
    private int DragDownWarnAudioID;
    private int LevelUpSkillWarnAudioID;
    private int UseSkillWarnAudioID;
    private int DragUpWarnAudioID;
    #endregion

    #region 辅助函数监听
    /// <summary>
    /// 读取配置并初始化
    /// </summary>
    private void Awake()
    {
        // The config component is optional. With UnMoveTime, UnFinishTime, UnFinishAudioWarnTime
        // or CrackWallWarnTime left at 0, each elapsed-time comparison that uses them passes as
        // soon as it is evaluated.
        XDataTeachController data = GetComponent<XDataTeachController>();
        if (data != null)
        {
            // Copies the config component's enabled flag, so a disabled XDataTeachController stops
            // Update here. It does not stop _Init below from subscribing, and event handlers and
            // coroutines still run.
            enabled = data.enabled;
            MoveAudioID = data.MoveAudioID;
            AttackSoldierAudioID = data.AttackSoldierAudioID;
            SwitchSoldierAudioID = data.SwitchSoldierAudioID;
            LevelUpAudioID = data.LevelUpAudioID;
            UseSkillAudioID = data.UseSkillAudioID;
            OpenShopAudioID = data.OpenShopAudioID;
            ShowEquipAudioID = data.ShowEquipAudioID;
            BuyEquipAudioID = data.BuyEquipAudioID;
            SwitchHeroAudioID = data.SwitchHeroAudioID;
            StartBattleAudioID = data.StartBattleAudioID;
            WinReasonAudioID = data.WinReasonAudioID;
            UnMoveTime = data.UnMoveTime;
            UnFinishTime = data.UnFinishTime;
            UnFinishAudioWarnTime = data.UnFinishAudioWarnTime;
            CrackWallWarnTime = data.CrackWallWarnTime;
            MoveWarnAudioID = data.MoveWarnAudioID;
            AttackWarnAudioID = data.AttackWarnAudioID;
            DragDownWarnAudioID = data.DragDownWarnAudioID;
            LevelUpSkillWarnAudioID = data.LevelUpSkillWarnAudioID;
            UseSkillWarnAudioID = data.UseSkillWarnAudioID;
            DragUpWarnAudioID = data.DragUpWarnAudioID;
        }
        // Runs whether or not the config component exists, so scene lookups and subscriptions
        // always happen in Awake.
        _Init();
    }

    /// <summary>
    /// 销毁时移除监听
    /// </summary>
    private void OnDestroy()
    {
        // Mirrors _InitListener. It also removes the handlers attached later to the hero, bag,
        // skill model and animation callback, but only when those targets were captured.
        _RemoveListener();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    private void _Init()
    {
        _InitComponent();
        _InitListener();
    }

    /// <summary>
    /// 初始化场景组件
    /// </summary>
    private void _InitComponent()
    {
        // Forces the first selected-hero slot before anything loads. _CreateHero overwrites the
        // same slot when it creates a team-1 hero.
        TSingleton<UserData>.GetInstance().selectedheroList[0] = 214;
        //加载英雄头像到动态图集
        List<Texture2D> heroHeadIcon = new List<Texture2D>();
        // Both head-icon loads share the heroHeadIcon list through their closures. Each callback
        // rebuilds the atlas from everything loaded so far, so the later callback produces the
        // atlas with both textures. A null texture is skipped, but the atlas is still rebuilt.
        HeroPictureManager.Instance.GetHeroSkinHead(21400, (Texture2D tex) =>
        {
            if (tex != null)
            {
                heroHeadIcon.Add(tex);
            }
            TSingleton<DynamicAtlas>.GetInstance().CreateOrUpdateAtlas(UIPrefabManager.UIDefine["BattleDynamicAtlas"], heroHeadIcon.ToArray());
        });
        HeroPictureManager.Instance.GetHeroSkinHead(21100, (Texture2D tex) =>
        {
            if (tex != null)
            {
                heroHeadIcon.Add(tex);
            }
            TSingleton<DynamicAtlas>.GetInstance().CreateOrUpdateAtlas(UIPrefabManager.UIDefine["BattleDynamicAtlas"], heroHeadIcon.ToArray());
        });
        //闯入镜头的时间
        GameObject animObj = GameObject.Find("Animation");
        // fEnterCameraTime is the length of the "cameraroot_teach" clip. If no object named
        // "Animation" exists, it stays 0 and _InitTeachState starts the Move step without waiting.
        if (animObj != null)
        {
            Animation anim = animObj.animation;
            fEnterCameraTime = anim["cameraroot_teach"].length;
        }
        //碰撞盒
        mBaseCollider = GameObject.Find("BaseCollider").collider;
        mTowerCollider = GameObject.Find("TowerCollider").collider;
        mBattleCollider = GameObject.Find("BattleCollider").collider;
        //火墙
        Transform wallTrans = GameObject.Find("Wall").transform;
        // The transforms are kept beside the GameObjects because _CheckCrackWall reads the walls'
        // positions. _NextTeachStep and _OnFinishStep toggle the GameObjects.
        if (wallTrans != null)
        {
            transBaseFireWall = wallTrans.Find("BaseFireWall");
            objBaseFireWall = transBaseFireWall.gameObject;
            transTowerFireWall = wallTrans.Find("TowerFireWall");
            objTowerFireWall = transTowerFireWall.gameObject;
            transBattleFireWall = wallTrans.Find("BattleFireWall");
            objBattleFireWall = transBattleFireWall.gameObject;
        }
        // A single TeachParam is reused for every progress report; _OnSendTeachStep overwrites all
        // of its fields before raising the event.
        mTeachInfo = new TeachParam();
    }

    /// <summary>
    /// 辅助新加函数监听
    /// </summary>
    private void _InitListener()
    {
        // Touch events track only whether the movement joystick is held, which feeds bMove for the
        // idle warning. During UseSkill they also hide the skill indicator.
        EasyTouch.On_TouchDown += On_TouchDown;
        EasyTouch.On_TouchUp += On_TouchUp;

        // This listener is one-shot: _OnBattleStart removes itself the first time it sees a true
        // value.
        TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.AddListener(_OnBattleStart);

        // Deaths drive KillSoldier and KillHero, and damage events drive AttackSoldier.
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.Unit_ActorDead, _OnNotifyActorDead);
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.Skill_Damage, _OnNotifyDamage);

        // Opening the shop completes OpenShop. Hiding it during SwitchHero shows the drag-up
        // attack guidance.
        UIEventManager.Instance.AddEventListener(UIEventDefine.NormalEvent.BattleShop_ShowPanel, _OnNotifyOpenBattleShop);
        UIEventManager.Instance.AddEventListener(UIEventDefine.NormalEvent.BattleShop_HidePanel, _OnNotifyHideBattleShop);

        // Responses for the tutorial reward and completion. Completion leads to
        // _DelayShowTeachFinish.
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.REQ_TEACH_REWARD, _OnNotifyTeachReward);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.REQ_TEACH_FIN, _OnNotifyTeachFinish);

        // Connection timeout and reconnect handlers. They act only after LevelInfoManager.WinTeam
        // is positive.
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.C_TIMEOUT, OnGameTimeOut);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.C_CGameSuc, _OnConnectGameSuccess);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.C_TIMEOUT_BATTLE, OnConnectTimeOut);
    }

    /// <summary>
    /// 移除函数监听
    /// </summary>
    private void _RemoveListener()
    {
        EasyTouch.On_TouchDown -= On_TouchDown;
        EasyTouch.On_TouchUp -= On_TouchUp;

        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.Unit_ActorDead, _OnNotifyActorDead);

        // These targets are known only after _InitCharactorData and _OnBattleStart run;
        // iActiveHeroInstanceId stays 0 until then.
        if (mMyActor != null)
        {
            mMyActor.RemovetargetChangeListener(_OnPlayerHeroTargetChange);
        }
        if (iActiveHeroInstanceId > 0)
        {
            TSingleton<BattlePlayerBagManager>.GetInstance().RemoveBattleBagSlotChangeListener(iActiveHeroInstanceId, _OnBagSlotItemChanged);
        }
        if (mSkillModel != null)
        {
            mSkillModel.RemoveCDChangedListener(_OnNotifySkillCD);
        }

        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.REQ_TEACH_REWARD, _OnNotifyTeachReward);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.REQ_TEACH_FIN, _OnNotifyTeachFinish);

        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.C_TIMEOUT, OnGameTimeOut);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.C_CGameSuc, _OnConnectGameSuccess);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.C_TIMEOUT_BATTLE, OnConnectTimeOut);

        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.Skill_Damage, _OnNotifyDamage);

        if (mAnimatedCallback != null)
        {
            mAnimatedCallback.AnimCallback -= SkillAnimCallBack;
        }
    }

    /// <summary>
    /// 触摸按下
    /// </summary>
    /// <param name="gesture"></param>
    private void On_TouchDown(Gesture gesture)
    {
        // Joystick "0" is treated as the movement stick; only a touch whose finger index matches
        // it sets bMove.
        if (EasyJoystickNGUI.Instance("0").joystickIndex == gesture.fingerIndex)
        {
            bMove = true;
            // Touching the stick after an idle warning hides that warning and zeroes fMoveTime, so
            // _CheckMove restarts its idle timer on the next idle frame.
            if (bMoveWarn)
            {
                BattleTeachViewRoot.Instance.TeachMove(false, true);
                fMoveTime = 0;
                bMoveWarn = false;
            }
        }
        //隐藏技能指示特效
        if (CurrentStep == TeachStep.UseSkill)
        {
            // During UseSkill, a touch on joystick "1" hides the ground indicator that
            // _SetSkillEffectPosition placed at the hero.
            if (EasyJoystickNGUI.Instance("1").joystickIndex == gesture.fingerIndex)
            {
                if (skillEffectObj != null)
                {
                    skillEffectObj.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// 触摸离地
    /// </summary>
    /// <param name="gesture"></param>
    private void On_TouchUp(Gesture gesture)
    {
        // Only releasing the movement stick clears bMove. Releasing other touches leaves it set.
        if (EasyJoystickNGUI.Instance("0").joystickIndex == gesture.fingerIndex)
        {
            bMove = false;
        }
    }

    /// <summary>
    /// 通知战斗开始
    /// </summary>
    private void _OnBattleStart(bool cur, bool blast)
    {
        // Called through m_BattleStarted, which OnNotifyStartCreate sets to true. It acts only
        // when the first argument is true. It watches the active hero's bag slots, caches that
        // hero's bag once, and keeps the instance id so _RemoveListener can unsubscribe later.
        if (cur)
        {
            TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.RemoveListener(_OnBattleStart);
            if (BvEventProcess.Instance.CurActiveHero != null)
            {
                TSingleton<BattlePlayerBagManager>.GetInstance().AddBattleBagSlotChangeListener(BvEventProcess.Instance.CurActiveHero.InstanceID, _OnBagSlotItemChanged);
                if (mHeroBag == null)
                {
                    mHeroBag = TSingleton<BattlePlayerBagManager>.GetInstance().GetPlayerBag(BvEventProcess.Instance.CurActiveHero.InstanceID, BattleBagType.BagType_HeroBag);
                }
                iActiveHeroInstanceId = BvEventProcess.Instance.CurActiveHero.InstanceID;
            }
        }
    }

    /// <summary>
    /// 通知背包装备数量变化
    /// </summary>
    /// <param name="slotIndex"></param>
    private void _OnBagSlotItemChanged(int slotIndex)
    {
        // Needs mHeroBag from _OnBattleStart; before that, slot changes are ignored.
        if (mHeroBag != null)
        {
            PlayerBagSlot lPlayerBagSlot = mHeroBag.getSlot(slotIndex);
            // bBuyEquip latches after the first time DLJ_ITEM_ID appears in a slot, so only that
            // first arrival counts. BuyEquip completes only if it is the current step, but the
            // latch is set and the shop is hidden in any step. _OnFinishStep runs first, so the
            // step is already SwitchHero when HideShop is called.
            if (lPlayerBagSlot != null && lPlayerBagSlot.PropItem.ID == DLJ_ITEM_ID && !bBuyEquip)
            {
                if (CurrentStep == TeachStep.BuyEquip)
                {
                    _OnFinishStep(CurrentStep);
                }
                bBuyEquip = true;
                BattleTeachViewRoot.Instance.HideShop();
            }
        }
    }

    /// <summary>
    /// 通知角色死亡
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    private void _OnNotifyActorDead(object sender, System.EventArgs args)
    {
        // The sender is the actor that died; senders of any other type are ignored.
        DynamicCharactor deadActor = sender as DynamicCharactor;
        if (deadActor == null)
        {
            return;
        }

        // The soldier death count is cumulative over the whole tutorial, not per step. KillSoldier
        // completes only when the count becomes exactly 2 while that step is current; a second
        // death in any other step does not count.
        if (deadActor.staticData.RoleType == ActorRoleType.Soldier)
        {
            iSoldierDeadCount++;
            if (iSoldierDeadCount == 2 && CurrentStep == TeachStep.KillSoldier)
            {
                _OnFinishStep(TeachStep.KillSoldier);
            }
        }

        // In KillHero, every soldier or player death triggers a full scan. The step finishes once
        // no team-2 soldier or player is alive.
        if (deadActor.staticData.RoleType == ActorRoleType.Player || deadActor.staticData.RoleType == ActorRoleType.Soldier)
        {
            if (CurrentStep == TeachStep.KillHero && _CheckAllCharactorIsDead())
            {
                _OnFinishStep(CurrentStep);
            }
        }
    }

    /// <summary>
    /// 通知怪物受伤
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    private void _OnNotifyDamage(object sender, System.EventArgs args)
    {
        // Counts a hit only when the attacker is a DynamicCharactor, the args are DamageInfo, and
        // the defender still exists and is alive when the event arrives.
        DynamicCharactor attackerActor = sender as DynamicCharactor;
        if (attackerActor == null)
        {
            return;
        }
        DamageInfo info = args as DamageInfo;
        if (info == null)
        {
            return;
        }
        DynamicCharactor defencher = DynamicCharactorMgr.GetInstance().FindCharactor(info.iDefencerID);
        if (defencher == null || !defencher.Alive.Value)
        {
            return;
        }

        // The counter is incremented for every such hit, by any attacker and in any step. In
        // AttackSoldier, the hit that makes the total 1 switches the attack guidance off, and any
        // hit at a total of 3 or more finishes the step.
        iAttackSoldierCount++;
        if (CurrentStep == TeachStep.AttackSoldier)
        {
            if (iAttackSoldierCount == 1)
            {
                BattleTeachViewRoot.Instance.TeachNormalAttack(BattleTeachViewRoot.NormalAttackType.None);
            }
            if (iAttackSoldierCount >= 3)
            {
                _OnFinishStep(CurrentStep);
            }
        }
    }

    /// <summary>
    /// 通知打开商店界面
    /// </summary>
    /// <param name="param"></param>
    private void _OnNotifyOpenBattleShop(object param)
    {
        // Opening the shop in other steps is ignored. Once OpenShop completes, the handler
        // unsubscribes, so later openings never reach it.
        if (CurrentStep == TeachStep.OpenShop)
        {
            UIEventManager.Instance.RemoveEventListener(UIEventDefine.NormalEvent.BattleShop_ShowPanel, _OnNotifyOpenBattleShop);
            _OnFinishStep(CurrentStep);
        }
    }

    /// <summary>
    /// 通知隐藏商店界面
    /// </summary>
    private void _OnNotifyHideBattleShop(object param)
    {
        // Acts only on the first hide while SwitchHero is current, then unsubscribes.
        if (CurrentStep == TeachStep.SwitchHero)
        {
            UIEventManager.Instance.RemoveEventListener(UIEventDefine.NormalEvent.BattleShop_HidePanel, _OnNotifyHideBattleShop);
            // Shows the drag-up attack guidance only if the equipment was already bought. If
            // HideShop raises the hide event synchronously from _OnBagSlotItemChanged, both the
            // step and the flag are already set at that point.
            if (bBuyEquip)
            {
                BattleTeachViewRoot.Instance.TeachNormalAttack(BattleTeachViewRoot.NormalAttackType.DrayUp);
            }
        }
    }

    /// <summary>
    /// 技能动画回调
    /// </summary>
    private void SkillAnimCallBack()
    {
        // Attached in _InitTeachState to the use-skill UI object's AnimatedCallback. Each callback
        // replays the indicator effect's skillEffectAnimName clip, provided the effect has an
        // Animation component.
        if (skillEffectAnim != null)
        {
            UIAnimationHelper.Instance.PlayAnimation(skillEffectAnim, skillEffectAnimName, true, 1);
        }
    }

    /// <summary>
    /// 通知查看装备
    /// </summary>
    private void _OnSelectEquip()
    {
        // Subscribed in _InitTeachState. It completes SelectEquip and then detaches itself, so
        // later selections are ignored.
        if (CurrentStep == TeachStep.SelectEquip)
        {
            BattleTeachViewRoot.Instance.OnSelectEquip -= _OnSelectEquip;
            _OnFinishStep(CurrentStep);
        }
    }
    #endregion

    #region 算法执行
    /// <summary>
    /// 更新方法
    /// </summary>
    void Update()
    {
        // Order per frame: move detection and effects first, then the one-time UseSkill UI switch,
        // then the idle, unfinished-step and wall warnings.
        _MoveController();
        // The bUseSkill latch makes this run once: on the first UseSkill frame with joystick "1"
        // enabled, the use-skill teaching UI is turned off.
        if (!bUseSkill && CurrentStep == TeachStep.UseSkill && EasyJoystickNGUI.Instance("1").enabled)
        {
            BattleTeachViewRoot.Instance.TeachUseSkill(false);
            bUseSkill = true;
        }
        _CheckTeachStep();
    }

    /// <summary>
    /// 更新箭头和标记特效，检测移动步骤是否达成
    /// </summary>
    private void _MoveController()
    {
        // Nothing runs until _InitCharactorData has captured the hero transform.
        if (mTransActiveHero != null)
        {
            // The arrow and mark effects appear only after Move, that is from MoveBase onward.
            if (CurrentStep > TeachStep.Move)
            {
                //箭头特效
                if (mArrowObject != null && mTransArrow == null)
                {
                    // The transform is cached on the first eligible frame, and the object is
                    // activated only at that moment. A later hide is not undone here;
                    // _NextTeachStep reactivates the arrow for MoveBattle.
                    mTransArrow = mArrowObject.transform;
                    if (!mArrowObject.activeSelf)
                    {
                        mArrowObject.SetActive(true);
                    }
                }
                if (mTransArrow != null && mArrowObject.activeSelf)
                {
                    // The arrow follows the hero on x and z at the fixed height 0.6 from
                    // mArrowPosition.y and faces the current goal. Outside the three move steps it
                    // hides itself and then stays hidden, because this block requires activeSelf.
                    mArrowPosition.x = mTransActiveHero.position.x;
                    mArrowPosition.z = mTransActiveHero.position.z;
                    mTransArrow.position = mArrowPosition;
                    if (CurrentStep == TeachStep.MoveBase)
                    {
                        mTransArrow.LookAt(mBaseTagPosition);
                    }
                    else if (CurrentStep == TeachStep.MoveTower)
                    {
                        mTransArrow.LookAt(mTowerTagPosition);
                    }
                    else if (CurrentStep == TeachStep.MoveBattle)
                    {
                        mTransArrow.LookAt(mBattleTagPosition);
                    }
                    else
                    {
                        mArrowObject.SetActive(false);
                    }
                }

                //标记特效
                if (mMarkObject != null && mTransMark == null)
                {
                    mTransMark = mMarkObject.transform;
                    if (!mMarkObject.activeSelf)
                    {
                        mMarkObject.SetActive(true);
                    }
                }
                // The mark sits on the current goal's x and z at height 0.6. Outside the move
                // steps it is hidden, and its position is then left at the last goal.
                if (mTransMark != null && mMarkObject.activeSelf)
                {
                    if (CurrentStep == TeachStep.MoveBase)
                    {
                        mMarkPosition.x = mBaseTagPosition.x;
                        mMarkPosition.z = mBaseTagPosition.z;
                    }
                    else if (CurrentStep == TeachStep.MoveTower)
                    {
                        mMarkPosition.x = mTowerTagPosition.x;
                        mMarkPosition.z = mTowerTagPosition.z;
                    }
                    else if (CurrentStep == TeachStep.MoveBattle)
                    {
                        mMarkPosition.x = mBattleTagPosition.x;
                        mMarkPosition.z = mBattleTagPosition.z;
                    }
                    else
                    {
                        mMarkObject.SetActive(false);
                    }
                    // Runs even on the frame the mark is hidden, so the mark keeps its last goal
                    // position.
                    mTransMark.position = mMarkPosition;
                }
            }

            //移动步骤的达成判定
            if (achieveStep == CurrentStep - 1)
            {
                // achieveStep == CurrentStep - 1 holds once the previous step was finished through
                // _OnFinishStep, or at Move, because _InitTeachState sets achieveStep to None.
                // Before _InitTeachState both are None, so None - 1 never matches and nothing
                // completes.
                if (CurrentStep == TeachStep.Move)
                {
                    // Move completes once the hero leaves its spawn by more than 0.1 on x or on z;
                    // y is ignored. For example, spawn x 2.0 and current x 2.15 give a difference
                    // of 0.15, which completes the step.
                    if (Mathf.Abs(mTransActiveHero.position.x - mHeroInitPosition.x) > 0.1f ||
                        Mathf.Abs(mTransActiveHero.position.z - mHeroInitPosition.z) > 0.1f)
                    {
                        _OnFinishStep(CurrentStep);
                    }
                }
                if (CurrentStep == TeachStep.MoveBase)
                {
                    // A goal is reached inside a square of half-width WALL_RADIUS (1) on x and z.
                    // With the base tag at z -6, a hero at z -5.2 is 0.8 away and qualifies if x
                    // is also within 1.
                    if (Mathf.Abs(mTransActiveHero.position.x - mBaseTagPosition.x) <= WALL_RADIUS &&
                        Mathf.Abs(mTransActiveHero.position.z - mBaseTagPosition.z) <= WALL_RADIUS)
                    {
                        _OnFinishStep(CurrentStep);
                    }
                }
                if (CurrentStep == TeachStep.MoveTower)
                {
                    if (Mathf.Abs(mTransActiveHero.position.x - mTowerTagPosition.x) <= WALL_RADIUS &&
                        Mathf.Abs(mTransActiveHero.position.z - mTowerTagPosition.z) <= WALL_RADIUS)
                    {
                        _OnFinishStep(CurrentStep);
                    }
                }
                if (CurrentStep == TeachStep.MoveBattle)
                {
                    if (Mathf.Abs(mTransActiveHero.position.x - mBattleTagPosition.x) <= WALL_RADIUS &&
                        Mathf.Abs(mTransActiveHero.position.z - mBattleTagPosition.z) <= WALL_RADIUS)
                    {
                        _OnFinishStep(CurrentStep);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 检测新手指引步骤
    /// </summary>
    private void _CheckTeachStep()
    {
        // Three independent checks: the idle joystick warning, the unfinished-step warning with
        // its audio nag, and the fire-wall proximity tip.
        _CheckMove();
        _CheckStepState();
        _CheckCrackWall();
    }

    /// <summary>
    /// 检测摇杆是否保持不动一定时间，给与警告提示
    /// </summary>
    private void _CheckMove()
    {
        // Applies only to MoveBase, MoveTower and MoveBattle. Move itself relies on the intro
        // guidance.
        if (CurrentStep > TeachStep.Move && CurrentStep <= TeachStep.MoveBattle)
        {
            if (!bMove)
            {
                // fMoveTime == 0 means not timing. The first idle frame stamps the time, and the
                // warning fires once the gap reaches UnMoveTime. Only On_TouchDown clears the
                // stamp, and only after a warning, so the gap runs from the first idle frame since
                // the last warning.
                if (fMoveTime == 0)
                {
                    fMoveTime = Time.time;
                }
                else
                {
                    float gap = Time.time - fMoveTime;
                    if (gap >= UnMoveTime && !bMoveWarn)
                    {
                        BattleTeachViewRoot.Instance.TeachMove(true, true);
                        bMoveWarn = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 检测当前步骤的状态
    /// </summary>
    private void _CheckStepState()
    {
        // The unfinished-step warning plays the intro effect once per step; bStepWarn is cleared
        // only in _OnFinishStep.
        if (!bFinish && CurrentStep > TeachStep.None)
        {
            if (!bStepWarn)
            {
                //警告判定
                float gap = Time.time - fStepTime;
                if (gap >= UnFinishTime)
                {
                    BattleTeachViewRoot.Instance.PlayIntroEffect(true);
                    bStepWarn = true;
                }
            }
            //警告音效
            float audioGap = Time.time - fStepWarnTime;
            // The audio nag repeats every UnFinishAudioWarnTime seconds. With 10, it plays 10, 20,
            // 30 seconds and so on after the step began. Steps without a case, such as Move,
            // KillHero and StartBattle, keep audioId 0, and _PlayTeachAudio is still called with
            // it.
            if (audioGap >= UnFinishAudioWarnTime)
            {
                int audioId = 0;
                switch (CurrentStep)
                {
                    case TeachStep.MoveBase:
                    case TeachStep.MoveTower:
                    case TeachStep.MoveBattle:
                        audioId = MoveWarnAudioID;
                        break;
                    case TeachStep.AttackSoldier:
                        audioId = AttackWarnAudioID;
                        break;
                    case TeachStep.SwitchSoldier:
                        audioId = DragDownWarnAudioID;
                        break;
                    case TeachStep.KillSoldier:
                        audioId = AttackWarnAudioID;
                        break;
                    case TeachStep.LevelUpSkill:
                        audioId = LevelUpSkillWarnAudioID;
                        break;
                    case TeachStep.UseSkill:
                        audioId = UseSkillWarnAudioID;
                        break;
                    case TeachStep.OpenShop:
                        audioId = OpenShopAudioID;
                        break;
                    case TeachStep.SelectEquip:
                        audioId = ShowEquipAudioID;
                        break;
                    case TeachStep.BuyEquip:
                        audioId = BuyEquipAudioID;
                        break;
                    case TeachStep.SwitchHero:
                        audioId = DragUpWarnAudioID;
                        break;
                }
                //播放音效
                _PlayTeachAudio(audioId);
                fStepWarnTime = Time.time;
            }
        }
    }

    /// <summary>
    /// 检测进入碎墙的提示
    /// </summary>
    private void _CheckCrackWall()
    {
        // Only the x distance to the current step's wall is compared; z is ignored. The test
        // requires a non-null wall reference, not an active one. For example, a wall at x 10 and a
        // hero at x 10.8 give 0.8 ≤ 1, so the tip is due.
        if ((CurrentStep == TeachStep.MoveBase && objBaseFireWall != null &&
             Mathf.Abs(mTransActiveHero.position.x - transBaseFireWall.position.x) <= BASE_RADIUS) ||
            (CurrentStep == TeachStep.MoveTower && objTowerFireWall != null &&
             Mathf.Abs(mTransActiveHero.position.x - transTowerFireWall.position.x) <= TOWER_RADIUS) ||
            (CurrentStep == TeachStep.MoveBattle && objBattleFireWall != null &&
             Mathf.Abs(mTransActiveHero.position.x - transBattleFireWall.position.x) <= BATTLE_RADIUS))
        {
            // The first frame in range shows the tip, and _WarnTip stamps fCrackWarnTime. While
            // the hero stays in range, the flag re-arms after CrackWallWarnTime seconds, so with 3
            // the tip repeats roughly every 3 seconds. Leaving the range does not reset the flag.
            if (!bCrackWarn)
            {
                _WarnTip(crackWallWarn);
                bCrackWarn = true;
            }
            else
            {
                // Reached only after a tip was shown. Once the interval passes, the flag is
                // cleared and the time is re-stamped, so the next in-range frame shows the tip
                // again.
                float gap = Time.time - fCrackWarnTime;
                if (gap >= CrackWallWarnTime)
                {
                    bCrackWarn = false;
                    fCrackWarnTime = Time.time;
                }
            }
        }
    }

    /// <summary>
    /// 警告Tip
    /// </summary>
    /// <param name="warn"></param>
    private void _WarnTip(string warn)
    {
        // Without a tips view nothing is shown and fCrackWarnTime is not stamped.
        if (BattleViewTips.Instance == null)
        {
            return;
        }
        BattleViewTips.Instance.OutputTips(BattleViewTips.TipsSource.Default, warn, Color.red);
        fCrackWarnTime = Time.time;
    }

    /// <summary>
    /// 通知开始创建对象
    /// </summary>
    private void OnNotifyStartCreate()
    {
        // Sets up the level for the tutorial. Effects are fetched from the pool and hidden, the
        // hero is spawned and equipped, the battle-start flag is raised, skill UI is
        // re-initialised, and _InitTeachState is (re)started.
        TSingleton<LevelInfoManager>.GetInstance().m_bObserverMode = false;

        //创建箭头特效对象
        if (mArrowObject == null)
        {
            // Pooled objects are fetched only once and reused on later calls. They are hidden
            // until _MoveController shows them from MoveBase onward.
            mArrowObject = TSingleton<GameObjectCacheMgr>.GetInstance().GetObject(mArrowPrefabPath, Vector3.zero, true) as GameObject;
        }
        if (mArrowObject != null)
        {
            mArrowObject.SetActive(false);
        }

        //创建标记对象
        if (mMarkObject == null)
        {
            mMarkObject = TSingleton<GameObjectCacheMgr>.GetInstance().GetObject(MarkPrefabPath, Vector3.zero, true) as GameObject;

        }
        if (mMarkObject != null)
        {
            mMarkObject.SetActive(false);
        }

        //清除英雄
        TSingleton<ActorLevelDataManager>.GetInstance().RemoveHeroData();
        //加入英雄数据
        TSingleton<ActorLevelDataManager>.GetInstance().LoadHerolLevel(223, false);

        //创建角色
        DynamicCharactor hero = _CreateHero(223, 1, 3, 1, "223_Guilder");

        //触发事件
        TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.Battle_EnterScene, null, null);

        //初始化角色武器
        if (hero != null)
        {
            // The weapon id is looked up for role 214, the value forced into selectedheroList in
            // _InitComponent, and attached to the spawned hero. _InitCharactorData runs only when
            // the hero was created, so mMyActor and the goal positions stay unset otherwise.
            int weaponId = selneRo.DataManager.WeaponData.WeaponHelper.GetHeroDefaultWeaponID(214);
            _InitWeapon(hero, weaponId);
            _InitCharactorData();
        }

        //通知战斗开始
        TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.Value = true;

        //刷新武器信息
        GameObject uiRoot = GameObject.Find("UI Root (2D)");
        // Skill UI components are re-initialised after the hero exists so they can pick up its
        // skills. GetComponentsInChildren without arguments skips inactive children, so buttons
        // inside inactive objects are not refreshed.
        if (uiRoot != null)
        {
            SkillButtonController[] allSkill = uiRoot.GetComponentsInChildren<SkillButtonController>();
            foreach (SkillButtonController control in allSkill)
            {
                control.InitSkill();
            }
            //刷新技能加号
            BvSkillLevelUp[] allSkillLevelUp = uiRoot.GetComponentsInChildren<BvSkillLevelUp>();
            foreach (BvSkillLevelUp up in allSkillLevelUp)
            {
                up.InitSkill();
            }
            //刷新技能操作响应
            SkillButtonOperate[] allSkillOP = uiRoot.GetComponentsInChildren<SkillButtonOperate>();
            foreach (SkillButtonOperate op in allSkillOP)
            {
                op.InitSkill();
            }
        }
        // Coroutines started by name can be stopped by name, so calling this method again restarts
        // _InitTeachState instead of running it twice. Unity cannot start a coroutine on an
        // inactive GameObject.
        if (gameObject.activeSelf)
        {
            StopCoroutine("_InitTeachState");
            StartCoroutine("_InitTeachState");
        }
    }

    /// <summary>
    /// 初始化当前新手教程步骤
    /// </summary>
    IEnumerator _InitTeachState()
    {
        // Waits for the entrance camera clip to finish; fEnterCameraTime is 0 if that clip was not
        // found.
        yield return new WaitForSeconds(fEnterCameraTime);
        fCurrentStepStartTime = Time.time;
        // The setter resets the timers, derives nextStep as MoveBase and stores 1 in UserData.
        // Setting achieveStep to None then satisfies the guard in _MoveController for Move.
        CurrentStep = TeachStep.Move;
        achieveStep = TeachStep.None;
        // Unlocks hero movement and shows the move guidance with its audio. It also starts
        // listening for equipment selection, which only the later SelectEquip step uses.
        _SetCharactorState(mMyActor, true);
        BattleTeachViewRoot.Instance.TeachMove(true, false);
        _PlayTeachAudio(MoveAudioID);
        BattleTeachViewRoot.Instance.OnSelectEquip += _OnSelectEquip;
        //创建技能指示特效
        _CreateSkillEffect();
        //创建技能动画回调
        GameObject skillObj = BattleTeachViewRoot.Instance.GetUseSkillObject();
        // Ensures the use-skill UI object carries an AnimatedCallback, adding one if missing, so
        // its animation events replay the ground indicator via SkillAnimCallBack.
        if (skillObj != null)
        {
            mAnimatedCallback = skillObj.GetComponent<AnimatedCallback>();
            if (mAnimatedCallback == null)
            {
                mAnimatedCallback = skillObj.AddComponent<AnimatedCallback>();
            }
            if (mAnimatedCallback != null)
            {
                mAnimatedCallback.AnimCallback += SkillAnimCallBack;
            }
        }
    }

    /// <summary>
    /// 创建角色
    /// </summary>
    /// <returns></returns>
    private DynamicCharactor _CreateHero(int Id, int SpawnPoint, int RespawnPoint, int TeamId, string Ai)
    {
        // Creates a hero for a team. If the team already has an active hero that still exists, the
        // whole level's actors, AI, buff cache and creator are torn down first, not just that
        // team's.
        int ActorId = Id;
        int teamActiveHeroID = TSingleton<LevelInfoManager>.GetInstance().GetTeamActiveHeroID(TeamId);
        // teamActiveHeroID is also reused below to decide whether Present_HeroChanged is raised.
        if (teamActiveHeroID != 0)
        {
            DynamicCharactor actor = DynamicCharactorMgr.GetInstance().FindCharactor(teamActiveHeroID);
            if (actor != null)
            {
                //销毁之前英雄的角色解决方案
                CharactorHelper.RestActorCreator();
                //将帮助卸载的对象资源移除
                TSingleton<LevelInfoManager>.GetInstance().ChangeCurrentLevel(0, null);
                //清除所有角色
                DynamicCharactorMgr.GetInstance().Dispose();
                //清除所有AI角色
                AICharactorManger.GetInstance().Dispose();
                //清除Buff缓存
                TSingleton<selneRo.Generic.Assets.Scripts.GameLogic.Buff.Action.CharactorBuffActionMgr>.GetInstance().Dispose();
            }
        }
        // An id without character data falls back to 214 for spawning, while selectedheroList
        // still records the requested Id.
        evvaRa.Charactor.ConcreteCharactor.DynamicCharactor.DynamicCharactorData data = TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(ActorId);
        if (data == null)
        {
            Debug.Log("The Hero ID Error , " + ActorId);
            ActorId = 214;
        }
        // Only team 1 updates the selected-hero slot.
        if (TeamId == 1)
        {
            TSingleton<UserData>.GetInstance().selectedheroList[0] = Id;
        }
        DynamicCharactor hero = CharactorHelper.AddRole(ActorId, RespawnPoint, SpawnPoint, SpawnPoint, TeamId, Ai);
        if (hero == null)
        {
            Debug.LogError(string.Format("excute add player action failed, {0} {1}", ActorId, 0));
        }
        // Registers the new hero as the team's active hero, so a later call for the same team
        // takes the teardown branch above.
        TSingleton<LevelInfoManager>.GetInstance().SetTeamActiveHeroID(hero.TeamID, hero.InstanceID);
        Debug.Log("TeachCreateHero...." + teamActiveHeroID);
        // The hero-changed event is raised only when replacing an existing active hero, and it
        // always reports LastInstID 0.
        if (teamActiveHeroID != 0)
        {
            ActiveActorChangeArgs args = new ActiveActorChangeArgs();
            args.TeamID = hero.TeamID;
            args.ActorInstID = hero.InstanceID;
            args.LastInstID = 0;
            TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.Present_HeroChanged, null, args);
        }

        //增加阵营出生点
        TeamStatics teamStatic = null;
        GameObject spawnPointObj = null;
        // The team's camp location becomes the position of the respawn point object. That object
        // must exist for the assignment in the next branch.
        if (!TSingleton<LevelInfoManager>.GetInstance().GetSpawnObject(RespawnPoint, ref spawnPointObj))
        {
            Debug.LogError("Get dest point falied " + RespawnPoint);
        }
        if (TSingleton<LevelInfoManager>.GetInstance().GetTeamStatics(hero.TeamID, out teamStatic))
        {
            teamStatic.m_campLoc = spawnPointObj.transform.position;
        }
        // Spawned heroes start with identity rotation, whatever their spawn point's facing.
        hero.transform.rotation = Quaternion.identity;
        return hero;
    }

    /// <summary>
    /// 创建其它角色
    /// </summary>
    /// <param name="RoleId"></param>
    /// <param name="RespawnPoint"></param>
    /// <param name="SpawnPoint"></param>
    /// <param name="TeamId"></param>
    /// <param name="Hp"></param>
    /// <returns></returns>
    private DynamicCharactor _CreateCharactor(int RoleId, int RespawnPoint, int SpawnPoint, int TeamId, int Hp)
    {
        // Spawns a non-hero role with no AI argument and overrides its current HP. For example,
        // the attack soldier gets 260 and most others get 30. Returns null on failure, and callers
        // handle that.
        DynamicCharactor actor = CharactorHelper.AddRole(RoleId, RespawnPoint, SpawnPoint, TeamId, 0);
        if (actor != null)
        {
            actor.DynamicData.ModifyCurrentValue((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_HP, Hp);
            return actor;
        }
        return null;
    }

    /// <summary>
    /// 初始化武器
    /// </summary>
    private void _InitWeapon(DynamicCharactor charactor, int weaponId)
    {
        // Up to two weapon models are fetched from the pool and parented to their named dummy
        // transforms with zeroed local position, rotation and unit scale. A slot is skipped when
        // its model path is empty or when the dummy or object is missing.
        selneRo.DataManager.WeaponData.WeaponData weaponData = TSingleton<selneRo.DataManager.WeaponData.WeaponeDataManager>.GetInstance().GetDataByID(weaponId);
        if (weaponData != null)
        {
            if (weaponData.Model1 != string.Empty)
            {
                GameObject equipment = TSingleton<GameObjectCacheMgr>.GetInstance().GetObject(weaponData.Model1, Vector3.zero, true) as GameObject;
                Transform dummyParent = charactor.findUserTransform(weaponData.Dummy1);
                if (dummyParent != null && equipment != null)
                {
                    equipment.transform.parent = dummyParent;
                    equipment.transform.localPosition = Vector3.zero;
                    // This rotation is set relative to the attachment point.
                    equipment.transform.localRotation = Quaternion.identity;
                    equipment.transform.localScale = Vector3.one;
                }
            }
            if (weaponData.Model2 != string.Empty)
            {
                GameObject equipment = TSingleton<GameObjectCacheMgr>.GetInstance().GetObject(weaponData.Model2, Vector3.zero, true) as GameObject;
                Transform dummyParent = charactor.findUserTransform(weaponData.Dummy2);
                if (dummyParent != null && equipment != null)
                {
                    equipment.transform.parent = dummyParent;
                    equipment.transform.localPosition = Vector3.zero;
                    equipment.transform.localRotation = Quaternion.identity;
                    equipment.transform.localScale = Vector3.one;
                }
            }
        }
    }

    /// <summary>
    /// 初始化角色相关信息
    /// </summary>
    private void _InitCharactorData()
    {
        // mListActor is a shared buffer; the _Check* methods clear it before refilling it.
        DynamicCharactorMgr.GetInstance().GetAllCharactors(mListActor);
        for (int i = 0, count = mListActor.Count; i < count; i++)
        {
            DynamicCharactor curActor = mListActor[i];
            if (curActor != null)
            {
                //我的英雄，基地，炮塔
                if (curActor.staticData.RoleType == ActorRoleType.Player && curActor.TeamID == 1)
                {
                      // The team-1 player becomes mMyActor, and its transform and spawn position
                      // drive the Move check. If several team-1 players exist, the last one in the
                      // list wins.
                      mMyActor = curActor;
                        mTransActiveHero = curActor.transform;
                        mHeroInitPosition = mTransActiveHero.position;
                        if (mMyActor != null)
                        {
                            mMyActor.AddTargetChangeListener(_OnPlayerHeroTargetChange);
                            BattleTeachViewRoot.Instance._OnBattleStart(mMyActor);
                            // The skill at index 1 is watched: a level above 0 finishes
                            // LevelUpSkill, and a positive CD finishes UseSkill.
                            mSkillModel = mMyActor.GetSkillModelByIndex(1);
                            if (mSkillModel != null)
                            {
                                mSkillModel.level.AddListener(_OnSkillLevelChanged);
                                mSkillModel.AddCDChangedListener(_OnNotifySkillCD);
                            }
                        }
                   
                }

                //基地和防御塔的坐标
                if(curActor.TeamID == 1)
                {
                    // Only team-1 base and tower positions are captured; they serve as movement
                    // goals and as the point spawned soldiers look at.
                    if (curActor.staticData.RoleType == ActorRoleType.ActorRoleType_Base)
                    {
                        mBasePosition = curActor.transform.position;
                        // Goal points keep the structure's x but use fixed z values (-6 for the
                        // base, -5 for the tower) and y 0. For example, a base at (12, 0.3, 2)
                        // gives the goal (12, 0, -6).
                        mBaseTagPosition = new Vector3(mBasePosition.x, 0, -6);
                    }
                    if (curActor.staticData.RoleType == ActorRoleType.ActorRoleType_Tower)
                    {
                        mTowerPosition = curActor.transform.position;
                        mTowerTagPosition = new Vector3(mTowerPosition.x, 0, -5);
                    }
                }
            }
        }
    }

    /// <summary>
    /// 通知技能等级变化
    /// </summary>
    /// <param name="cur"></param>
    /// <param name="last"></param>
    private void _OnSkillLevelChanged(int cur, int last)
    {
        // The first time the watched skill's level becomes positive during LevelUpSkill, the step
        // completes; level changes in other steps are ignored.
        if (cur > 0 && CurrentStep == TeachStep.LevelUpSkill)
        {
            _OnFinishStep(CurrentStep);
        }
    }

    /// <summary>
    /// 通知技能CD的变化
    /// </summary>
    /// <param name="fCur"></param>
    /// <param name="fLast"></param>
    private void _OnNotifySkillCD(float fCur, float fLast)
    {
        // A positive CD value means the skill was just cast, so UseSkill finishes on the cast
        // itself rather than on the soldiers dying.
        if (fCur > 0 && CurrentStep == TeachStep.UseSkill)
        {
            _OnFinishStep(CurrentStep);
        }
    }

    /// <summary>
    /// 延时检测使用AOE技能所有小兵是否死亡
    /// </summary>
    /// <returns></returns>
    IEnumerator _DelayCheckSoldierState()
    {
        // After a one-second delay, finishes whatever step is current if no soldier of any team is
        // alive.
        yield return new WaitForSeconds(1.0f);
        if (_CheckAllSoldierIsDead())
        {
            Debug.Log("Use skill right!!!");
            _OnFinishStep(CurrentStep);
        }
    }

    /// <summary>
    /// 通知角色变化
    /// </summary>
    /// <param name="cur"></param>
    /// <param name="last"></param>
    private void _OnPlayerHeroTargetChange(DynamicCharactor cur, DynamicCharactor last)
    {
        // Only real switches away from an existing target count; the first target assignment has
        // last == null and is ignored.
        if (cur != last && last != null)
        {
            if (CurrentStep == TeachStep.SwitchSoldier)
            {
                _OnFinishStep(CurrentStep);
            }
            // SwitchHero needs the new target to be a Player. _CreateCharactorsForHero starts with
            // a soldier targeted, so the player must switch to the role-211 actor.
            if (CurrentStep == TeachStep.SwitchHero &&
                cur != null && cur.staticData.RoleType == ActorRoleType.Player)
            {
                _OnFinishStep(CurrentStep);
            }
        }
    }

    /// <summary>
    /// 新手步骤结束通知
    /// </summary>
    /// <param name="param"></param>
    private void _OnNotifyTeachFinish(object param)
    {
        // Restarting by name debounces repeated finish notifications into one delayed check, 2
        // seconds after the last one.
        if (gameObject.activeSelf)
        {
            StopCoroutine("_DelayShowTeachFinish");
            StartCoroutine("_DelayShowTeachFinish", 2.0f);
        }
    }

    /// <summary>
    /// 延时显示新手教程结束界面
    /// </summary>
    /// <returns></returns>
    IEnumerator _DelayShowTeachFinish(float time)
    {
        yield return new WaitForSeconds(time);
        // When offline, the exit message is shown first, and the completion check below still
        // runs.
        if (TSingleton<RemoteManager>.GetInstance().OffLine)
        {
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKLittlePanel>(UIPrefabManager.UIDefine["MessageOKLittlePanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(1133), _ReturnHall);
        }

        //引导的步骤达到了200说明已经是完成了
        if (TSingleton<UserData>.GetInstance().FinishTeachStep == MAX_TEACH_STEP)
        {
            // UserData.FinishTeachStep already at 200 means completion was recorded, so only the
            // exit message is shown. Otherwise, _OnSendTeachStep(Max) sends 200, which passes its
            // filter because it is larger than the stored value.
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKLittlePanel>(UIPrefabManager.UIDefine["MessageOKLittlePanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(1133), _ReturnHall);
        }
        else
        {
            _OnSendTeachStep(TeachStep.Max);
        }
    }

    /// <summary>
    /// 退回大厅界面
    /// </summary>
    private void _ReturnHall()
    {
        // 离线模式不用保存进度
        if (TSingleton<RemoteManager>.GetInstance().OffLine)
        {
            // Destroys the camera root immediately, before the state change, and ends the guide.
            // It then loads the main view offline, or the tutorial scene again online.
            GameObject cameraRoot = GameObject.Find("camera_root");
            Object.DestroyImmediate(cameraRoot);
            GuideCharactorHelper.GuideEndSet();
            LoadingLevelConfig.to_view = GameState.MAIN;
            TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.LOADING);
        }
        else
        {
            // Online, the stored step goes back to 0 and the larger message panel is hidden before
            // reloading the tutorial scene.
            TSingleton<UserData>.GetInstance().TeachStep = 0;
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).Hide();
            GameObject cameraRoot = GameObject.Find("camera_root");
            Object.DestroyImmediate(cameraRoot);
            GuideCharactorHelper.GuideEndSet();
            LoadingLevelConfig.to_view = GameState.TEACH;
            TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.LOADING);
        }
    }

    /// <summary>
    /// 通知新手教程奖励
    /// </summary>
    /// <param name="param"></param>
    private void _OnNotifyTeachReward(object param)
    {
        // A non-null parameter that is not this list type throws InvalidCastException on this
        // cast; a null parameter passes the cast and is skipped.
        List<selneRo.Generic.Assets.Scripts.RemoteScript.Struct.UserDataRev.TeachRewardData> rewardList = (List<selneRo.Generic.Assets.Scripts.RemoteScript.Struct.UserDataRev.TeachRewardData>)param;
        if (rewardList != null)
        {
            PlayerUIManager.UIManager.Instance.GetPanel<TeachFinishRewardPanel>(UIPrefabManager.UIDefine["TeachFinishPanel"], true).Show(rewardList);
        }
    }

    /// <summary>
    /// 数据统计
    /// </summary>
    private void processDataRecord(TeachStep step)
    {
        // Called for every finish attempt, before _OnFinishStep's guard, so a record can be saved
        // even when the step is not current. The mapping is shifted in places: finishing Move
        // records SceneIntro, finishing MoveBattle records Move, and MoveBase and MoveTower record
        // nothing.
        switch (step)
        {
            case TeachStep.Move:
                DataRecordMgr.SaveRecord(DataRecordMgr.TutorialDataType.SceneIntro);
                break;
            case TeachStep.MoveBattle:
                DataRecordMgr.SaveRecord(DataRecordMgr.TutorialDataType.Move);
                break;
            case TeachStep.AttackSoldier:
                DataRecordMgr.SaveRecord(DataRecordMgr.TutorialDataType.AttackSoldier);
                break;
            case TeachStep.SwitchSoldier:
                DataRecordMgr.SaveRecord(DataRecordMgr.TutorialDataType.SwitchSoldier);
                break;
            case TeachStep.LevelUpSkill:
                DataRecordMgr.SaveRecord(DataRecordMgr.TutorialDataType.LevelUpSkill);
                break;
            case TeachStep.UseSkill:
                DataRecordMgr.SaveRecord(DataRecordMgr.TutorialDataType.UseSkill);
                break;
            case TeachStep.OpenShop:
                DataRecordMgr.SaveRecord(DataRecordMgr.TutorialDataType.OpenShop);
                break;
            case TeachStep.StartBattle:
                DataRecordMgr.SaveRecord(DataRecordMgr.TutorialDataType.StartBattle);
                break;
            case TeachStep.KillHero:
                DataRecordMgr.SaveRecord(DataRecordMgr.TutorialDataType.KillHero);
                break;
        }
    }

    /// <summary>
    /// 完成当前新手指引步骤
    /// </summary>
    private void _OnFinishStep(TeachStep step)
    {
        processDataRecord(step);
        // Stale or mismatched steps and Max are ignored, so duplicate notifications cannot skip
        // ahead.
        if (step < TeachStep.Max && currentStep == step)
        {
            // achieveStep becomes the finished step. After CurrentStep advances below, the guard
            // in _MoveController is satisfied for the new step.
            achieveStep = step;
            UnityEngine.Debug.Log("-----------------Finish " + step + "----------------------");
            if (!bFinish)
            {
                bFinish = true;
                bStepWarn = false;
                BattleTeachViewRoot.Instance.PlayIntroEffect(false);
            }

            // Reports the finished step. For example, finishing AttackSoldier sends id 70, and a
            // step that maps to id 0 is sent only if FinishTeachStep is below 0.
            _OnSendTeachStep(achieveStep);

            if (achieveStep == TeachStep.Move)
            {
                BattleTeachViewRoot.Instance.TeachMove(false, false);
            }
            else if (achieveStep == TeachStep.MoveBase)
            {
                //关闭碰撞墙
                if (mBaseCollider != null)
                {
                    // Once a goal is reached, its collider is disabled and its fire wall is
                    // hidden, so the path opens. _CheckCrackWall stops warning for that wall
                    // because the step has changed.
                    mBaseCollider.enabled = false;
                }
                if (objBaseFireWall != null)
                {
                    objBaseFireWall.SetActive(false);
                }
            }
            else if (achieveStep == TeachStep.MoveTower)
            {
                //关闭碰撞墙
                if (mTowerCollider != null)
                {
                    mTowerCollider.enabled = false;
                }
                if (objTowerFireWall != null)
                {
                    objTowerFireWall.SetActive(false);
                }
            }
            else if (achieveStep == TeachStep.MoveBattle)
            {
                //关闭碰撞墙
                if (mBattleCollider != null)
                {
                    mBattleCollider.enabled = false;
                }
                if (objBattleFireWall != null)
                {
                    objBattleFireWall.SetActive(false);
                }
            }
            else if (achieveStep == TeachStep.SwitchSoldier || achieveStep == TeachStep.SwitchHero)
            {
                BattleTeachViewRoot.Instance.TeachNormalAttack(BattleTeachViewRoot.NormalAttackType.None);
            }
            else if (achieveStep == TeachStep.LevelUpSkill)
            {
                BattleTeachViewRoot.Instance.TeachLevelUpSkill(false);
            }
            else if (achieveStep == TeachStep.OpenShop)
            {
                BattleTeachViewRoot.Instance.TeachShop(false);
            }
            else if (achieveStep == TeachStep.BuyEquip)
            {
                BattleTeachViewRoot.Instance.TeachBuyEquip(false);
            }

            // _NextTeachStep runs before the assignment, so during it CurrentStep is still the
            // finished step and nextStep is the one being prepared.
            _NextTeachStep(nextStep);
            CurrentStep = nextStep;

            // StartBattle gets extra setup after the step has switched: movement is restored, and
            // the role-211 actor2 from SwitchHero is hidden and recycled.
            if (CurrentStep == TeachStep.StartBattle)
            {
                _SetCharactorState(mMyActor, true);
                // actor2 must be non-null here; it was set by _CreateCharactorsForHero when
                // SwitchHero began.
                actor2.transform.gameObject.SetActive(false);
                DynamicCharactorMgr.GetInstance().RecycleCharactor(actor2);

                // Loads level data for 224 and spawns it on team 2 at spawn point 2 and respawn
                // point 4, with the "211_Xinshou" AI string.
                TSingleton<ActorLevelDataManager>.GetInstance().LoadHerolLevel(224, false);
                _CreateHero(224, 2, 4, 2, "211_Xinshou");
            }
        }
    }

    /// <summary>
    /// 上报新手步骤
    /// </summary>
    /// <param name="step"></param>
    private void _OnSendTeachStep(TeachStep step)
    {
        // CostTime is the number of seconds since the previous report, truncated to short. For
        // example, 47.8 - 12.0 gives 35. The start time is re-stamped on every call, including
        // calls whose report is filtered out below.
        mTeachInfo.CostTime = (short)(Time.time - fCurrentStepStartTime);
        mTeachInfo.JumpOver = 0;
        // Resetting here makes every report measure only the interval since the previous call.
        fCurrentStepStartTime = Time.time;
        short teachStepId = 0;
        switch (step)
        {
            case TeachStep.MoveBase:
                teachStepId = 40;
                break;
            case TeachStep.MoveTower:
                teachStepId = 50;
                break;
            case TeachStep.MoveBattle:
                teachStepId = 60;
                break;
            case TeachStep.AttackSoldier:
                teachStepId = 70;
                break;
            case TeachStep.SwitchSoldier:
                teachStepId = 80;
                break;
            case TeachStep.KillSoldier:
                teachStepId = 90;
                break;
            case TeachStep.LevelUpSkill:
                teachStepId = 100;
                break;
            case TeachStep.UseSkill:
                teachStepId = 110;
                break;
            case TeachStep.OpenShop:
                teachStepId = 120;
                break;
            case TeachStep.BuyEquip:
                teachStepId = 130;
                break;
            case TeachStep.SwitchHero:
                teachStepId = 140;
                break;
            case TeachStep.KillHero:
                teachStepId = 150;
                break;
            case TeachStep.Max:
                teachStepId = MAX_TEACH_STEP;
                break;
        }
        // Ids run in tens from 40 (MoveBase) to 150 (KillHero), with Max mapped to 200. Move,
        // SelectEquip and StartBattle keep 0. Replaying after finishing 90 does not resend 40 to
        // 90.
        mTeachInfo.TeachStep = teachStepId;
        //只上报比已完成进度更大的步骤
        if (teachStepId > TSingleton<UserData>.GetInstance().FinishTeachStep)
        {
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.REQ_TEACH_STEP, mTeachInfo);
        }
    }

    /// <summary>
    /// 下一个新手步骤
    /// </summary>
    private void _NextTeachStep(TeachStep nextStep)
    {
        // Prepares the step about to begin by showing fire walls, spawning actors, locking or
        // unlocking controls and starting guidance and audio. Steps without a branch get no setup.
        if (nextStep == TeachStep.MoveBase)
        {
            //显示新手指引内容
            _ShowTeachContent(nextStep);
            //显示火墙
            if (objBaseFireWall != null)
            {
                objBaseFireWall.SetActive(true);
            }
        }
        else if (nextStep == TeachStep.MoveTower)
        {
            //显示新手指引内容
            _ShowTeachContent(nextStep);
            //显示火墙
            if (objTowerFireWall != null)
            {
                objTowerFireWall.SetActive(true);
            }
        }
        else if (nextStep == TeachStep.MoveBattle)
        {
            // MoveBattle re-enables movement and explicitly re-shows the arrow. _MoveController
            // activates the arrow only when it first caches the transform, so it would otherwise
            // stay hidden.
            _SetCharactorState(mMyActor, true);
            //显示箭头特效
            if (mArrowObject != null)
            {
                mArrowObject.SetActive(true);
            }
            //显示新手指引内容
            _ShowTeachContent(nextStep);
            //显示火墙
            if (objBattleFireWall != null)
            {
                objBattleFireWall.SetActive(true);
            }
        }
        else if (nextStep == TeachStep.AttackSoldier)
        {
            // AttackSoldier spawns the target soldier and locks hero movement, so the player only
            // attacks. SetNormalAttackState receives 1f.
            _CreateSoldierForAttack();
            _SetCharactorState(mMyActor, false);
            //关闭箭头特效
            if (mArrowObject != null)
            {
                mArrowObject.SetActive(false);
            }
            //显示新手指引内容
            BattleTeachViewRoot.Instance.TeachNormalAttack(BattleTeachViewRoot.NormalAttackType.Attack);
            _ShowTeachContent(nextStep);
            _PlayTeachAudio(AttackSoldierAudioID);
            BattleTeachViewRoot.Instance.SetNormalAttackState(1f);
        }
        else if (nextStep == TeachStep.SwitchSoldier)
        {
            // SwitchSoldier spawns a second soldier and forces the hero to idle with normal attack
            // off and movement locked. Changing target is then the only way forward.
            _CreateSoldierForSwitch();
            if (mMyActor != null)
            {
                //设置玩家为原地站立状态
                ChangeActionArgs stateArgs = TEventArgs<ChangeActionArgs>.AutoCreate();
                // The action change is raised through LevelEventManager with RequestSource.Control
                // on mMyActor.
                stateArgs.actionStatus = (int)ACTION_STATUS.IDLE;
                stateArgs.source = RequestSource.Control;
                TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.ActionChange, mMyActor, stateArgs);
                mMyActor.SetState((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.STATE_NORMAL_ATTACK, false);
                //玩家不能控制
                _SetCharactorState(mMyActor, false);
            }
            //显示新手指引内容
            BattleTeachViewRoot.Instance.TeachNormalAttack(BattleTeachViewRoot.NormalAttackType.DragDown);
            _ShowTeachContent(nextStep);
            _PlayTeachAudio(SwitchSoldierAudioID);
        }
        else if (nextStep == TeachStep.KillSoldier)
        {
            //玩家可以控制
            if (mMyActor != null)
            {
                //玩家开始攻击
                ChangeActionArgs actionArgs = TEventArgs<ChangeActionArgs>.AutoCreate();
                // KillSoldier restores the attack action and normal-attack state that
                // SwitchSoldier turned off.
                actionArgs.actionStatus = (int)ACTION_STATUS.ATTACK;
                actionArgs.source = RequestSource.Control;
                TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.ActionChange, mMyActor, actionArgs);
                mMyActor.SetState((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.STATE_NORMAL_ATTACK, true);
            }
            //显示新手指引内容
            _ShowTeachContent(nextStep);
        }
        else if (nextStep == TeachStep.LevelUpSkill)
        {
            // Calling without an argument raises the hero one level, capped at 10, so there is a
            // skill point to spend.
            _SetHeroLevel();
            //显示新手指引内容
            BattleTeachViewRoot.Instance.TeachLevelUpSkill(true);
            _ShowTeachContent(nextStep);
            _PlayTeachAudio(LevelUpAudioID);
        }
        else if (nextStep == TeachStep.UseSkill)
        {
            // The indicator is placed at the hero's position when UseSkill begins. Three soldiers
            // spawn, and the joystick skill dead distance becomes 1.1 until StartBattle sets 0.98.
            _SetSkillEffectPosition();
            _CreateThreeSoldierForUseSkill();
            if (mMyActor != null)
            {
                mMyActor.SetState((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.STATE_NORMAL_ATTACK, false);
            }
            //显示新手指引内容
            BattleTeachViewRoot.Instance.TeachUseSkill(true);
            _ShowTeachContent(nextStep);
            _PlayTeachAudio(UseSkillAudioID);
            //修改摇杆的释放技能的敏感距离
            JoystickListener.ChangeSkillDeadDistance(1.1f);
        }
        else if (nextStep == TeachStep.OpenShop)
        {
            // The shop guidance, shop button state, audio and the hero's shop state come 1.2
            // seconds later. The intro call below runs now, with no text configured for OpenShop.
            if (gameObject.activeSelf)
            {
                StopCoroutine("_DelayShowOpenShopTeach");
                StartCoroutine("_DelayShowOpenShopTeach", 1.2f);
            }
            //新手指引内容
            _ShowTeachContent(nextStep);
        }
        else if (nextStep == TeachStep.SelectEquip)
        {
            // SelectEquip shows the buy-equip guidance and its audio, but not _ShowTeachContent.
            BattleTeachViewRoot.Instance.TeachBuyEquip(true);
            _PlayTeachAudio(ShowEquipAudioID);
        }
        else if (nextStep == TeachStep.BuyEquip)
        {
            _PlayTeachAudio(BuyEquipAudioID);
        }
        else if (nextStep == TeachStep.SwitchHero)
        {
            // SwitchHero makes the remaining living actors disappear, then spawns two soldiers and
            // the role-211 actor. Normal attack and skills stay off until KillHero.
            _ClearUnusedActor();
            _CreateCharactorsForHero();
            if (mMyActor != null)
            {
                mMyActor.SetState((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.STATE_NORMAL_ATTACK, false);
                mMyActor.SetState((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.STATE_SKILL, false);
            }
            _ShowTeachContent(nextStep);
            _PlayTeachAudio(SwitchHeroAudioID);
        }
        else if (nextStep == TeachStep.KillHero)
        {
            // KillHero re-enables normal attack and skills; the step then waits for every team-2
            // soldier and player to die.
            if (mMyActor != null)
            {
                mMyActor.SetState((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.STATE_NORMAL_ATTACK, true);
                mMyActor.SetState((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.STATE_SKILL, true);
            }
        }
        else if (nextStep == TeachStep.StartBattle)
        {
            // Raises the hero to at least level 5, capped at 10, before the free battle.
            _SetHeroLevel(5);
            _ShowTeachContent(nextStep);
            //修改摇杆的释放技能的敏感距离
            JoystickListener.ChangeSkillDeadDistance(0.98f);
        }
    }

    /// <summary>
    /// 延时显示打开商店的对话
    /// </summary>
    /// <returns></returns>
    IEnumerator _DelayShowOpenShopTeach(float time)
    {
        // Delayed part of the OpenShop setup. It turns on the shop guidance and button, plays the
        // shop audio and sets the hero's shop state.
        yield return new WaitForSeconds(time);
        BattleTeachViewRoot.Instance.TeachShop(true);
        BattleTeachViewRoot.Instance.SetShopState(true);
        _PlayTeachAudio(OpenShopAudioID);
        if (mMyActor != null)
        {
            mMyActor.SetState((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.STATE_SHOP, true);
        }
    }

    /// <summary>
    /// 显示新手指引内容
    /// </summary>
    /// <param name="step"></param>
    private void _ShowTeachContent(TeachStep step)
    {
        // Each step maps to an intro style and two UI string ids. Steps without values (OpenShop,
        // BuyEquip, KillHero and any unlisted step) keep IntroType.None and id 0, and the lookups
        // and ShowTeachIntro call still run.
        BattleTeachViewRoot.IntroType introType = BattleTeachViewRoot.IntroType.None;
        int Space = 0;
        int Tip = 0;
        string spackStr = string.Empty;
        string tipStr = string.Empty;
        switch (step)
        {
            case TeachStep.MoveBase:
                introType = BattleTeachViewRoot.IntroType.Goal;
                Space = 1104;
                Tip = 1105;
                break;
            case TeachStep.MoveTower:
                introType = BattleTeachViewRoot.IntroType.Goal;
                Space = 1106;
                Tip = 1107;
                break;
            case TeachStep.MoveBattle:
                introType = BattleTeachViewRoot.IntroType.Goal;
                Space = 1108;
                Tip = 1109;
                break;
            case TeachStep.AttackSoldier:
                introType = BattleTeachViewRoot.IntroType.Normal;
                Space = 1111;
                Tip = 1112;
                break;
            case TeachStep.SwitchSoldier:
                introType = BattleTeachViewRoot.IntroType.Normal;
                Space = 1114;
                Tip = 1115;
                break;
            case TeachStep.KillSoldier:
                introType = BattleTeachViewRoot.IntroType.Goal;
                Space = 1140;
                Tip = 1141;
                break;
            case TeachStep.LevelUpSkill:
                introType = BattleTeachViewRoot.IntroType.Normal;
                Space = 1116;
                Tip = 1117;
                break;
            case TeachStep.UseSkill:
                introType = BattleTeachViewRoot.IntroType.Goal;
                Space = 1120;
                Tip = 1121;
                break;
            case TeachStep.OpenShop:
                break;
            case TeachStep.BuyEquip:
                break;
            case TeachStep.SwitchHero:
                introType = BattleTeachViewRoot.IntroType.Goal;
                Space = 1123;
                Tip = 1124;
                break;
            case TeachStep.KillHero:
                break;
            case TeachStep.StartBattle:
                introType = BattleTeachViewRoot.IntroType.Normal;
                Space = 1135;
                Tip = 1136;
                break;
        }
        // Both strings come from the UI string table by id.
        spackStr = UIStringHelper.GetUIStringInfo(Space);
        tipStr = UIStringHelper.GetUIStringInfo(Tip);

        BattleTeachViewRoot.Instance.ShowTeachIntro(introType, spackStr, tipStr);
        // Only StartBattle auto-hides its intro after 5 seconds and schedules the start-battle
        // audio, restarting that audio coroutine by name.
        if (gameObject.activeSelf && step == TeachStep.StartBattle)
        {
            StartCoroutine(_HideTeachIntro());
            StopCoroutine("_PlayStartBattleAudio");
            StartCoroutine("_PlayStartBattleAudio", 1f);
        }
    }

    /// <summary>
    /// 延时隐藏新手指引对话
    /// </summary>
    /// <returns></returns>
    IEnumerator _HideTeachIntro()
    {
        yield return new WaitForSeconds(5.0f);
        BattleTeachViewRoot.Instance.ShowTeachIntro(BattleTeachViewRoot.IntroType.None, string.Empty, string.Empty);
    }

    /// <summary>
    /// 延时播放开始战斗新手指引音效
    /// </summary>
    /// <returns></returns>
    IEnumerator _PlayStartBattleAudio(float time)
    {
        // Timeline from the call: the start-battle clip at 3.5 seconds, then the win-reason clip
        // 4.0 + time seconds later. With time 1 that is 8.5 seconds after the call.
        yield return new WaitForSeconds(3.5f);
        _PlayTeachAudio(StartBattleAudioID);
        yield return new WaitForSeconds(4.0f + time);
        _PlayTeachAudio(WinReasonAudioID);
    }

    /// <summary>
    /// 播放新手教学音效
    /// </summary>
    private void _PlayTeachAudio(int audioId)
    {
        // Stops whatever tutorial sound is playing first, so a nag or intro clip cuts off the
        // previous one.
        TSingleton<AudioController>.GetInstance().StopAudioSound();
        TSingleton<AudioController>.GetInstance().PlayAudio(audioId);
    }

    /// <summary>
    /// 创建技能指示特效
    /// </summary>
    private void _CreateSkillEffect()
    {
        // The indicator is fetched from the pool once and kept hidden until
        // _SetSkillEffectPosition shows it for UseSkill.
        if (skillEffectObj == null)
        {
            skillEffectObj = TSingleton<GameObjectCacheMgr>.GetInstance().GetObject(SkillEffectPath, Vector3.zero, true) as GameObject;
        }
        if (skillEffectObj != null)
        {
            if (skillEffectTrans == null)
            {
                skillEffectTrans = skillEffectObj.transform;
            }
            // Animation is re-read on every call; it is null if the effect has no Animation
            // component, and SkillAnimCallBack checks for that.
            skillEffectAnim = skillEffectTrans.animation;
            skillEffectObj.SetActive(false);
        }
    }

    /// <summary>
    /// 设置技能指示特效位置
    /// </summary>
    private void _SetSkillEffectPosition()
    {
        // Shows the indicator at the hero's x and z at height 0.6. It does nothing if either the
        // hero or the effect is missing.
        if (mTransActiveHero != null && skillEffectTrans != null)
        {
            skillEffectPosition.x = mTransActiveHero.position.x;
            skillEffectPosition.z = mTransActiveHero.position.z;
            skillEffectTrans.position = skillEffectPosition;
            skillEffectObj.SetActive(true);
        }
    }

    /// <summary>
    /// 创建攻击的小兵
    /// </summary>
    private void _CreateSoldierForAttack()
    {
        // The attack soldier is team 2 at point 36 with HP 260, cannot move, faces the base, and
        // becomes the hero's current enemy.
        actor1 = _CreateCharactor(SOLDIER_ROLE_ID, 36, 36, 2, 260);
        if (actor1 == null)
        Debug.LogError("The actor Create Error!!!");

        if (actor1 != null)
        {
            _SetCharactorState(actor1, false);
            actor1.transform.LookAt(mBasePosition);
        }
        if (mMyActor != null)
        {
            // Makes actor1 the hero's enemy immediately, so normal attacks hit it; the call is
            // made even when creation failed.
            mMyActor.ChangeCurrentEnemy(actor1, true, false);
        }
    }

    /// <summary>
    /// 创建转换的小兵
    /// </summary>
    private void _CreateSoldierForSwitch()
    {
        // The switch soldier (point 37, HP 30) is not made the hero's enemy. The player must
        // switch to it, which finishes SwitchSoldier through _OnPlayerHeroTargetChange.
        actor2 = _CreateCharactor(SOLDIER_ROLE_ID, 37, 37, 2, 30);
        if (actor2 == null)
            Debug.LogError("The actor Create Error!!!");

        if (actor2 != null)
        {
            _SetCharactorState(actor2, false);
            actor2.transform.LookAt(mBasePosition);
        }
    }

    /// <summary>
    /// 创建小兵使用技能
    /// </summary>
    private void _CreateThreeSoldierForUseSkill()
    {
        // Three HP-30 soldiers at points 36, 37 and 38, all immobile and facing the base; actor2
        // becomes the hero's enemy.
        actor1 = _CreateCharactor(SOLDIER_ROLE_ID, 36, 36, 2, 30);
        actor2 = _CreateCharactor(SOLDIER_ROLE_ID, 37, 37, 2, 30);
        actor3 = _CreateCharactor(SOLDIER_ROLE_ID, 38, 38, 2, 30);

        if (actor1 == null || actor2 == null || actor3 == null)
            Debug.LogError("The actor Create Error!!!");

        if (actor1 != null)
        {
            _SetCharactorState(actor1, false);
            actor1.transform.LookAt(mBasePosition);
        }
        if (actor2 != null)
        {
            _SetCharactorState(actor2, false);
            actor2.transform.LookAt(mBasePosition);
        }
        if (actor3 != null)
        {
            _SetCharactorState(actor3, false);
            actor3.transform.LookAt(mBasePosition);
        }
        if (mMyActor != null)
        {
            // Targets actor2 regardless of whether it was created.
            mMyActor.ChangeCurrentEnemy(actor2, true, false);
        }

    }

    /// <summary>
    /// 创建转换英雄角色
    /// </summary>
    private void _CreateCharactorsForHero()
    {
        // Two soldiers and role 211 (spawn point 37, respawn point 4, HP 200) are placed together.
        actor1 = _CreateCharactor(SOLDIER_ROLE_ID, 36, 36, 2, 30);
        actor2 = _CreateCharactor(211, 4, 37, 2, 200);
        actor3 = _CreateCharactor(SOLDIER_ROLE_ID, 38, 38, 2, 30);

        if (actor1 == null || actor2 == null || actor3 == null)
            Debug.LogError("The actor Create Error!!!");

        if (actor1 != null)
        {
            _SetCharactorState(actor1, false);
            actor1.transform.LookAt(mBasePosition);
        }
        if (actor2 != null)
        {
            // Role 211's death time is set to 999999, and it cannot move.
            actor2.DynamicData.ModifyCurrentValue((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_DEATH_TIME, 999999);
            _SetCharactorState(actor2, false);
            actor2.transform.LookAt(mBasePosition);
        }
        if (actor3 != null)
        {
            _SetCharactorState(actor3, false);
            actor3.transform.LookAt(mBasePosition);
        }
        if (mMyActor != null && actor1 != null)
        {
            // The hero starts on a soldier, so SwitchHero requires changing the target to the
            // Player-type actor.
            mMyActor.ChangeCurrentEnemy(actor1, true, false);
        }
    }

    /// <summary>
    /// 重新创建小兵使用技能
    /// </summary>
    private void _ReCreateSoldierForUseSkill()
    {
        // Replaces only the soldiers that died and keeps living ones. actor1, actor2 and actor3
        // must be non-null from an earlier spawn, because Alive is read before any null check.
        if (!actor1.Alive.Value)
        {
            actor1 = _CreateCharactor(SOLDIER_ROLE_ID, 36, 36, 2, 30);
        }
        if (!actor2.Alive.Value)
        {
            actor2 = _CreateCharactor(SOLDIER_ROLE_ID, 37, 37, 2, 30);
        }
        if (!actor3.Alive.Value)
        {
            actor3 = _CreateCharactor(SOLDIER_ROLE_ID, 38, 38, 2, 30);
        }

        if (actor1 == null || actor2 == null || actor3 == null)
            Debug.LogError("The actor Create Error!!!");

        if (actor1 != null)
        {
            _SetCharactorState(actor1, false);
            actor1.transform.LookAt(mBasePosition);
        }
        if (actor2 != null)
        {
            _SetCharactorState(actor2, false);
            actor2.transform.LookAt(mBasePosition);
        }
        if (actor3 != null)
        {
            _SetCharactorState(actor3, false);
            actor3.transform.LookAt(mBasePosition);
        }
        if (mMyActor != null && actor2 != null)
        {
            mMyActor.ChangeCurrentEnemy(actor2, true, false);
        }
    }

    /// <summary>
    /// 清除没使用的角色
    /// </summary>
    private void _ClearUnusedActor()
    {
        // One args object is shared by up to three DISAPPEAR events. Only actors that are still
        // alive receive one.
        ChangeActionArgs actionArgs = TEventArgs<ChangeActionArgs>.AutoCreate();
        actionArgs.actionStatus = (int)ACTION_STATUS.DISAPPEAR;
        actionArgs.source = RequestSource.Control;
        if (actor1 != null && actor1.Alive.Value)
        {
            TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.ActionChange, actor1, actionArgs);
        }
        if (actor2 != null && actor2.Alive.Value)
        {
            TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.ActionChange, actor2, actionArgs);
        }
        if (actor3 != null && actor3.Alive.Value)
        {
            TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.ActionChange, actor3, actionArgs);
        }
    }

    /// <summary>
    /// 设置角色的控制状态
    /// </summary>
    /// <param name="actor"></param>
    /// <param name="bSet"></param>
    private void _SetCharactorState(DynamicCharactor actor, bool bSet)
    {
        if (actor != null)
        {
            // Toggles only STATE_MOVE; attack and skill states are set separately by the step
            // code.
            actor.SetState((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.STATE_MOVE, bSet);
        }
    }

    /// <summary>
    /// 重置技能CD时间，用于引导
    /// </summary>
    private void _ResetSKillCD()
    {
        // Zeroes only a positive CD; no listener call is made here.
        if (mSkillModel != null && mSkillModel.cdTime > 0)
        {
            mSkillModel.cdTime = 0;
        }
    }

    /// <summary>
    /// 检测场上所有小兵是否死亡
    /// </summary>
    /// <returns></returns>
    private bool _CheckAllSoldierIsDead()
    {
        // Clears the shared buffer before refilling it. Soldiers of every team count, and an empty
        // level returns true.
        mListActor.Clear();
        DynamicCharactorMgr.GetInstance().GetAllCharactors(mListActor);
        for (int i = 0, count = mListActor.Count; i < count; i++)
        {
            DynamicCharactor curActor = mListActor[i];
            if (curActor != null && curActor.staticData.RoleType == ActorRoleType.Soldier && curActor.Alive.Value)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 检测场上所有角色是否死亡
    /// </summary>
    /// <returns></returns>
    private bool _CheckAllCharactorIsDead()
    {
        // Only team 2 is examined, and base or tower roles are ignored. At KillHero, actor1,
        // actor2 and actor3 must all be dead, and an empty list returns true.
        mListActor.Clear();
        DynamicCharactorMgr.GetInstance().GetAllCharactors(mListActor);
        for (int i = 0, count = mListActor.Count; i < count; i++)
        {
            DynamicCharactor curActor = mListActor[i];
            if(curActor != null && curActor.TeamID == 2)
            {
                // Team-2 Soldier and Player roles block completion while alive.
                if (curActor.staticData.RoleType == ActorRoleType.Soldier || curActor.staticData.RoleType == ActorRoleType.Player )
                {
                    if (curActor.Alive.Value)
                    {
                        return false;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// 设置英雄等级
    /// </summary>
    /// <param name="level"></param>
    private void _SetHeroLevel(int level = 0)
    {
        // With a level above 0, the hero is raised to at least that level, capped at 10. With the
        // default 0, the hero gains one level, capped at 10.
        if (mMyActor != null)
        {
            if (level > 0)
            {
                mMyActor.DynamicData.ModifyCurrentValue((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_LEVEL, new TCalulatorI1((value) =>
                {
                    // With level 5, a current level of 2 becomes 5 and 7 stays 7; any level of 10
                    // or more gives 10.
                    return level >= 10 ? 10 : (value >= level ? value : level);
                }));
            }
            else
            {
                mMyActor.DynamicData.ModifyCurrentValue((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_LEVEL, new TCalulatorI1((value) =>
                {
                    // For example, 3 becomes 4 and 10 stays 10.
                    return value + 1 > 10 ? 10 : value + 1;
                }));
            }
        }
    }
    //断线重连
    private void OnConnectTimeOut(object param)
    {
        // A battle-connection timeout opens the reconnect prompt only when no reconnect is already
        // in progress.
        if (!bReconnecting)
        {
            OnGameTimeOut(null);
        }
    }
    private void _OnConnectGameSuccess(object param)
    {
        // Acts only once the battle has a winner. It hides the loading panel if shown, clears the
        // reconnect and heartbeat flags, reports completion (200) and records a win.
        if (TSingleton<LevelInfoManager>.GetInstance().WinTeam.Value > 0)
        {
            if (PlayerUIManager.UIManager.Instance.GetPanelWithType<LoadingGrayPanel>() != null)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<LoadingGrayPanel>("", true).Hide();
                // Stops every coroutine on this component, including the pending DelayHideLoading
                // re-prompt and any delayed tutorial coroutines.
                StopAllCoroutines();
            }
            bReconnecting = false;
            TSingleton<RemoteManager>.GetInstance().BWaitCHeart = false;
            TSingleton<RemoteManager>.GetInstance().BWaitHeart = false;
            // Reports 200 through the same filter as normal steps, so it is sent only if it
            // exceeds FinishTeachStep.
            _OnSendTeachStep(TeachStep.Max);
            DataRecordMgr.SaveRecord(DataRecordMgr.TutorialDataType.Win);
        }
    }
    private void OnGameTimeOut(object param)
    {
        // Prompts only when online and after a winner is decided, and marks reconnecting so the
        // battle timeout handler stays silent.
        if (TSingleton<RemoteManager>.GetInstance().OffLine == false && TSingleton<LevelInfoManager>.GetInstance().WinTeam.Value > 0)
        {
            Debug.Log("OnGameTimeOut.....");
            bReconnecting = true;
            MessageCallBackParam callbackparam = new MessageCallBackParam();
            callbackparam.message = UIHelper.getString(254);
            callbackparam.callback = new UnityEngine.Events.UnityAction(OkCallBack);
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.UI_DISMSGBOX, callbackparam);
        }
    }
    private void OkCallBack()
    {
        // An existing socket is disposed without reconnecting in this call; reconnecting happens
        // only when no socket exists.
        if (TSingleton<RemoteManager>.GetInstance().gameSocket != null)
        {
            TSingleton<RemoteManager>.GetInstance().Dispose();/// 连接前先释放可能存在的挂起的连接，确保逻辑
        }
        else
        {
            TSingleton<RemoteManager>.GetInstance().ReConnectGameServer();
        }
        // The gray loading panel is shown for 3 seconds. If a winner is still set after that, the
        // timeout prompt reappears, and this repeats until _OnConnectGameSuccess stops the
        // coroutines.
        PlayerUIManager.UIManager.Instance.GetPanel<LoadingGrayPanel>(UIPrefabManager.UIDefine["LoadingGrayPanel"], true).Show();
        StartCoroutine(DelayHideLoading(3f));
    }
    IEnumerator DelayHideLoading(float t)
    {
        // Hides the loading panel after t seconds and re-runs OnGameTimeOut while WinTeam is still
        // positive.
        yield return new WaitForSeconds(t);
        PlayerUIManager.UIManager.Instance.GetPanel<LoadingGrayPanel>("", true).Hide();
        if (TSingleton<LevelInfoManager>.GetInstance().WinTeam.Value > 0)
            OnGameTimeOut(null);
    }
    #endregion
}
