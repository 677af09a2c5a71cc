/*
 * Builds and runs the in-battle NGUI interface. Awake registers the shared Instance and starts
 * InitComponent, which instantiates UI prefabs chosen by the current map mode, reports progress
 * through LevelInfoManager.m_BattleInitRate, and sets CombatUILoadComplete only after the player
 * or observer widgets are attached. Start subscribes to level and UI-logic events, starts the
 * back-home polling loop and a delayed touch setup, and wraps scene particles in culling parents
 * on the MOBA modes. During play the handlers react to death, respawn, target changes, votes, tips
 * and observer pauses, and a floating bar tracks a targeted tower or crystal. Combat end runs a
 * resource cleanup before the result panel, and OnDestroy removes each listener Start added.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DataDefine = evvaRa.Charactor.CharactorDataDefine;
using System.IO;
using cybeZo;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.OB;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.DataManager.CombatReporter;
using selneRo.Project.Assets.Scripts.Utility;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.Helper;
using selneRo.GameLogic.UILogic;
using static selneRo.GameLogic.UILogic.UILogicEventDefine;
using selneRo.GameLogic.UILogic.GameHallLogic;
using Voice;
using selneRo.Project.Assets.Scripts.DataManager;
using galvaTra.MemCache.GameObjectCachePool;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.GameLogic.Others;
using galvaTra.FX;
using Object = UnityEngine.Object;

/// <summary>
/// 战斗场景加载UI和战斗UI管理器
/// </summary>
public class BattleViewManager : MonoBehaviour 
{
    /// <summary>
    /// Gold label for the battle view; Awake replaces it with the label from an
    /// XDataBattleViewManager on the same object when one exists.
    /// </summary>
    public UILabel battleGold = null;

    /// <summary>
    /// Possible states of the top-left button slot, held in TLBState, which starts at None.
    /// </summary>
    public enum TopLeftState
    {
        None = 0,
        Shop,
        Back,
        Trans,
    }

    public static bool BattleShopOpen = false;
    public TopLeftState TLBState = TopLeftState.None;

#region 静态变量
    /// <summary>
    /// 唯一实例
    /// </summary>
    public static BattleViewManager Instance
    {
        get;
        // Awake assigns it only when no manager is registered yet, so a second manager leaves the
        // first in place; OnDestroy sets it back to null for the next battle.
        private set;
    }

    /// <summary>
    /// Camera on the UI_Particle layer, found on first use by SetActiveUIParticleCamera and cleared
    /// in OnDestroy so the next battle searches again.
    /// </summary>
    private static Camera mCachedUIParticleCamera = null;
#endregion

#region 非静态变量
    /// <summary>
    /// Back-home button that ListenHomeButtonCondition shows and hides; taken from
    /// StaticRoot/BackHomeButton when that path exists, otherwise from the BackHomeButtonPro
    /// instance.
    /// </summary>
    private GameObject objHomeButton = null;

    /// <summary>
    /// Set when the shop panel is opened through the shop button; Update clears it on Escape on
    /// platforms that report back-key support.
    /// </summary>
    private bool b_OpenShop = false;

    /// <summary>
    /// Child named StaticRoot under which most widgets are parented; the end-of-combat cleanup
    /// destroys its children and sets this to null.
    /// </summary>
    private Transform _staticRoot = null;
    /// <summary>
    /// Real time of the last yield inside InitComponent; ShouldYieldReturn measures elapsed time
    /// from it to split prefab loading across frames.
    /// </summary>
    private float coroutineTime;

    /// <summary>
    /// Shop button instance kept from whichever load loop ran for the current map mode.
    /// </summary>
    private GameObject m_shopBtnGO;
    /// <summary>
    /// BackHomeButtonPro instance; becomes the home button when no StaticRoot/BackHomeButton child
    /// exists.
    /// </summary>
    private GameObject m_backBtnGO;
    /// <summary>
    /// BackHomeButtonProT instance, created inactive; SetTransButtonState turns it on or off.
    /// </summary>
    private GameObject m_backTBtnGO;
    /// <summary>
    /// Scene object named TeamWall, looked up after the MOBA or observer UI loads; hidden by a Hide
    /// message when battle opens and by Load when a snapshot says battle had opened.
    /// </summary>
    private GameObject m_teamWall;
    /// <summary>
    /// Back-home teaching prefab, loaded only when the back-home tutorial is active, and created
    /// inactive.
    /// </summary>
    private GameObject mBackHomeTeachObj;
    /// <summary>
    /// Water object and grass renderer found in Start on the four MOBA map modes; CloseSceneEffect
    /// hides the water and swaps the grass shader.
    /// </summary>
    private GameObject mwater;
    private Renderer mgrassRender;
    /// <summary>
    /// While this stays false on the Hero5k and new 2v2 maps, Update adds each frame's delta time
    /// to mpassTime once m_BattleStarted is true.
    /// </summary>
    private bool bcolseWater;
    private float mpassTime;
    private Transform mainCameraTrans;
    /// <summary>
    /// UIRoot of the object named "UI Root (2D)", found in Start; ShowPVPResult changes its manual
    /// height for 5v5 observers and skips that step when it is null.
    /// </summary>
    private UIRoot battleNGUISize;
#endregion

    /// <summary>
    /// 获取UI控制器
    /// </summary>
    public BattleUIController UIController
    {
        get
        {
            // The controller is created on first access, so this getter never returns null; the
            // tips handler and the home-button loop both go through it.
            if (mUIController == null)
            {
                mUIController = new BattleUIController();
            }
            return mUIController;
        }
    }

    /// <summary>
    /// 定义生命周期方法
    /// </summary>
    #region MonoBehaviour Methods
    private void Awake()
    {
        // An XDataBattleViewManager on the same object supplies the enabled flag and gold label,
        // overriding this component's own values.
        var xData = this.GetComponent<XDataBattleViewManager>();
        if (xData != null) 
        {
            this.enabled = xData.enabled;
            this.battleGold = xData.battleGold;
        }
        if (Instance == null)
        {
            Instance = this;
        }
        // StaticRoot must be resolved before InitComponent runs, since many prefabs are parented
        // to it and InitCommonComponent dereferences it.
        _staticRoot = this.transform.FindChild("StaticRoot");
        // Prefab loading runs as a coroutine so progress can be reported frame by frame and the
        // work spread out.
        StartCoroutine(InitComponent());

        // In record mode the OB recorder calls Save and Load to write and restore this manager's
        // snapshot state.
        if (TSingleton<OBRecordSystem>.GetInstance().CheckMode(OBRecordSystem.eRecordMode.Record))
        {
            TSingleton<OBRecordSystem>.GetInstance().m_OnSaveSnap = Save;
            TSingleton<OBRecordSystem>.GetInstance().m_OnLoadSnap = Load;
        }
    }
    private Vector3 m_position = Vector3.zero;
    private int WaterFrameLimit = 25;

    private bool m_ActorDead = false;
    /// <summary>
    /// Transform tagged CameraRoot, found in Start and handed to the tower bar's ClipMesh on every
    /// hit-point update.
    /// </summary>
    private Transform m_CameraRoot;
    private BindController m_BindController;
    /// <summary>
    /// Seconds accumulated in Update since this component began updating.
    /// </summary>
    protected float m_elapsedTime = 0.0f;

    /// <summary>
    ///  帧方法
    /// </summary>
    // Use this for initialization
    private void Start()
    {
        // Each new battle starts in the Continue observer state; NotifyOBGameState changes it
        // later.
        TSingleton<LevelInfoManager>.GetInstance().obGameState = OBGameState.Continue;

        // BvEventProcess and the skill press effect are set up here and disposed in OnDestroy,
        // bounding their life to this manager.
        BvEventProcess.Instance.Init();

        SkillButtonPressEffect.Instance.init();

        // The combat-end and surrender-vote handlers remove their own listener when they first
        // run, so each reacts once per battle.
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.CombatEnd, OnCombatEndReport);
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.ActorDead, _OnActorDead);
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.ActorRespawn, _OnActorRespawn);
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.BattleEnd, _OnBattleEnd);
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.BattleOpenOk, _OnBattleOpen);
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.ActiveActorChange, _OnActiveActorChanged);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(EUILogicEvent.EUILogicEvent_ActiveBattleBigMap_3v3, _OnNotifyActiveBattleBigMap_3v3);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(EUILogicEvent.EUILogicEvent_Battle_Capitulate_Vote, OnNotifyCapitulateVote);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(EUILogicEvent.EUILogicEvent_Battle_Tips, OnNotifyBattleTips);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(EUILogicEvent.EUILogicEvent_Battle_CommonBattleTips, OnNotifyCommonBattleTips);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(EUILogicEvent.EUILogicEvent_Battle_NotifyObGameState, NotifyOBGameState);

        // The scene must contain an object tagged CameraRoot, because its transform is read here
        // without a null check.
        m_CameraRoot = GameObject.FindGameObjectWithTag("CameraRoot").transform;
		
		// The NGUI root is optional; when absent battleNGUISize stays null.
		GameObject nguiRoot = GameObject.Find ("UI Root (2D)");
		if (nguiRoot) {
			 battleNGUISize = nguiRoot.GetComponent<UIRoot>();

		}
		
        // Polls every 0.2 seconds for the whole life of this object to match the back-home button
        // to the active hero.
        StartCoroutine(ListenHomeButtonCondition());

        //监听商店按钮的回调
        UIEventManager.Instance.AddEventListener(UIEventDefine.ButtonEvent.ClickBattleShopButton, OnClickShopButton);

        // Touch setup runs after a one-second delay; InitEasyTouch checks each joystick for null,
        // so a stick not yet loaded is skipped rather than failing.
        StartCoroutine(DelayInitTouch(1f));

        //指引
        if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.CMMDragonMap)
            gameObject.AddComponent<GodGuide>();

		// On the four MOBA map modes, water and grass are looked up for CloseSceneEffect and each
		// scene particle system is wrapped in its own culling object.
		if(TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.CMMMobaHero5kMap
		   || TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.CMMMobaNew2v2Map
		   || TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.CMMMobaNew3v3Map
		   || TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.CMMMobaNew5v5Map)
		{
            this.mwater = GameObject.FindGameObjectWithTag("Water");
			GameObject mgras = GameObject.FindGameObjectWithTag("Glass_1");
			if (mgras != null)
			{
				mgrassRender = mgras.GetComponentInChildren<Renderer>();
			}
            GameObject sceneParticles = GameObject.FindGameObjectWithTag("SceneParticles");
            if (sceneParticles != null)
            {
                ParticleSystem[] sceneParticlesCom = sceneParticles.GetComponentsInChildren<ParticleSystem>();
                for (int i = 0; i < sceneParticlesCom.Length; i++)
                {
                    // Systems without a parent are skipped; the loop index keeps wrapper names
                    // distinct even when some are skipped, e.g. ParticleCulling_0 then
                    // ParticleCulling_3.
                    if (sceneParticlesCom[i] == null ||
                        sceneParticlesCom[i].transform.parent == null)
                    {
                        continue;
                    }
                    AddCulling(sceneParticlesCom[i].transform.gameObject, "ParticleCulling_" + i);
                }
            }
		}
        // Eye AI areas are read from the scene on every map mode, after the MOBA-only scene
        // lookups.
        InitEyeAIArea();
    }

    /// <summary>
    /// 更新方法
    /// </summary>
    // Update is called once per frame
    void Update()
    {
        // UIEventManager and HttpTextureManager are ticked from here, so they advance only while
        // this manager is enabled and updating.
        UIEventManager.Instance.Update(Time.time);
        TSingleton<HttpTextureManager>.GetInstance().FixedUpdate();

        m_elapsedTime += Time.deltaTime;

        if(TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.CMMMobaHero5kMap
		   ||TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.CMMMobaNew2v2Map)
        {
            // The timer counts only on the Hero5k and new 2v2 maps, only after m_BattleStarted
            // turns true, and stops once bcolseWater becomes true.
            if(false == bcolseWater 
		    && TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.Value)
		   {
                mpassTime += Time.deltaTime;
		   }
        }

        // Escape only clears the shop flag; the panel itself is not closed in this method.
        if (ThirdPtfMgr.Instance.IsSupportKeyBack(this.GetInstanceID()))
        {
            if (Input.GetKeyUp(KeyCode.Escape) && b_OpenShop)
            {
                b_OpenShop = false;
            }
        }
    }
#endregion

    //设置中立游魂位置传送按钮
    public void SetTransButtonState(bool state) 
    {
        // Does nothing until InitComponent has created BackHomeButtonProT; the first call also
        // registers the button with BattleTeachTPSys, and the visibility flag is mirrored there so
        // the teaching system sees the same state as the button.
        if (m_backTBtnGO != null)
        {
            if(Singleton<BattleTeachTPSys>.GetInstance().transTPButton == null)
            {
                Singleton<BattleTeachTPSys>.GetInstance().transTPButton = m_backTBtnGO.transform;
            }
            Singleton<BattleTeachTPSys>.GetInstance ().IsShowTPButton.Value = state;
            m_backTBtnGO.SetActive(state);
        }
    }

    private void _OnActiveActorChanged(object raiser, System.EventArgs e)
    {
        // Only ActiveActorChangeArgs are handled; changes for other teams or with a negative actor
        // id are ignored.
        ActiveActorChangeArgs args = e as ActiveActorChangeArgs;
        if (args == null)
        {
            return;
        }

        if (args.TeamID != TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID)
        {
            return;
        }

        if (args.ActorInstID < 0)
        {
            return;
        }

        // The found hero is remembered in actor so OnDestroy can detach the target listener from
        // it.
        actor = DynamicCharactorMgr.GetInstance().FindCharactor(args.ActorInstID);
        if (actor != null)
        {
            actor.AddTargetChangeListener(OnTargetChanged);
        }
    }

    /// <summary>
    /// 战斗开始事件监听
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void _OnBattleOpen(object sender, System.EventArgs e)
    {
        // SendMessage calls a method named Hide on the wall's components; nothing happens when no
        // TeamWall was found.
        if (m_teamWall != null)
        {
            m_teamWall.SendMessage("Hide");
        }

    }

    /// <summary>
    /// The snapshot holds a single boolean, whether the battle had opened; Load reads it back in
    /// the same order.
    /// </summary>
    public void Save(BinaryWriter bw)
    {
        bw.Write(TSingleton<LevelInfoManager>.GetInstance().BattleOpened);
    }

    public bool Load(BinaryReader br)
    {
        // The wall is deactivated and then set to the inverse of the saved flag, so restoring a
        // snapshot from before battle open shows the wall again; the method reports success in
        // both cases.
        bool mBattleOpened = br.ReadBoolean();
        if (m_teamWall != null)
        {
            m_teamWall.SetActive(false);
            m_teamWall.SetActive(!mBattleOpened);
        }
        return true;
    }

    /// <summary>
    /// Thin static wrapper over NGUITools.AddChild, used for each prefab attached under this view;
    /// the tower bar is the one prefab created with Instantiate instead.
    /// </summary>
    public static GameObject UI_AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = NGUITools.AddChild(parent, prefab);
        return go;
    }

    /// <summary>
    /// Returns false whenever FS.ENABLE_UI_LateUpdate is off; otherwise true once more than 0.16 s
    /// of real time have passed since coroutineTime. Example: coroutineTime 10.00 and now 10.20
    /// gives 0.20 &gt; 0.16, so the caller yields one frame and resets coroutineTime after
    /// resuming.
    /// </summary>
    private bool ShouldYieldReturn()
    {
        if (!FS.ENABLE_UI_LateUpdate)
        {
            return false;
        }
        return Time.realtimeSinceStartup - coroutineTime > 0.16f;
    }

    /// <summary>
    /// 协程方法
    /// </summary>
    /// <returns></returns>
    private IEnumerator InitComponent()
    {
        // The flag is cleared first and set again only at the end, so other systems can wait on it
        // until the widgets for this mode are attached.
        TSingleton<CombatDataRemoteManager>.GetInstance().CombatUILoadComplete = false;

        // Progress reads 4 before the common components and 5 after them.
        TSingleton<LevelInfoManager>.GetInstance().m_BattleInitRate.Value = 4;
        yield return null;
       
        InitCommonComponent();

        // start and range define the slice of m_BattleInitRate each loop fills; iteration i
        // reports start + i*range/count, truncated to int.
        int start = 5;
        int range = 15;
        int count = 0;
        
        TSingleton<LevelInfoManager>.GetInstance().m_BattleInitRate.Value = start;
        yield return null;

        if (TSingleton<LevelInfoManager>.GetInstance().m_bObserverMode)
        {
            InitObserverComponent();
        }
        else
        {
#region 初始化BattelView0613下的的UI界面
            string[] components = {"Joysticks", "Skill", "AlertPanel"
                                       , "SkillIntro", "SkillChannel", "BattleEquipPanel", "BattleOrder" };
            // Seven combat prefabs share 3 points: with start 5 and count 7, i = 0..6 gives 5, 5,
            // 5, 6, 6, 7, 7.
            range = 3;
            count = components.Length;
            for (int i = 0; i < components.Length; ++i)
            {
                string componentAddr = "UIPrefab/BattleView0613/" + components[i];
                // Skill and SkillIntro take their paths from UIPrefabManager.UIDefine instead of
                // the fixed BattleView0613 folder.
                if (components[i] == "SkillIntro" || components[i] == "Skill")
                {
                    componentAddr = UIPrefabManager.UIDefine[components[i]];
                }
                var componentPrefab = (GameObject)cybeZo.FS.LoadUI(componentAddr, typeof(GameObject));
                TSingleton<LevelInfoManager>.GetInstance().m_BattleInitRate.Value = start + (int)(i * range / (float)count);
                if (componentPrefab != null)
                {//SkillIntro,SkillChannel,VoiceRoot
                    GameObject component;
                    // SkillIntro and SkillChannel go under StaticRoot, the rest of this list under
                    // this object.
                    if (components[i] == "SkillIntro" || components[i] == "SkillChannel" || components[i] == "VoiceRoot")
                    {
                        component = UI_AddChild(_staticRoot.gameObject, componentPrefab);
                    }
                    else
                    {
                        component = UI_AddChild(this.gameObject, componentPrefab);
                    }
                    if (component != null)
                    {
                        // Renaming removes the (Clone) suffix that instantiation adds, so path
                        // lookups such as StaticRoot/BackHomeButton and
                        // StaticRoot/BattleBigMapPanel/Center find the instance by its prefab
                        // name.
                        component.name = components[i];
                    }
                    // In this loop the yield check runs only after a prefab was found; the
                    // map-specific loops check after every entry.
                    if (ShouldYieldReturn())
                    {
                        yield return null;
                        coroutineTime = Time.realtimeSinceStartup;
                    }
                }
            }
#endregion

            // start becomes 8 after the combat prefabs, and each map-specific loop spreads 12
            // points over its entries, so progress stays within 8..19.
            start += range;
            range = 12;
            TSingleton<LevelInfoManager>.GetInstance().m_BattleInitRate.Value = start;
            // The voice UI loads outside the rookie and new 2v2 maps, outside record mode, and
            // only when the voice module has initialised and the user's voice setting is on.
            if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode != CombatMapMode.CMMRookieMap &&
                TSingleton<CombatDataRemoteManager>.GetInstance().MapMode != CombatMapMode.CMMMobaNew2v2Map &&
                !TSingleton<OBRecordSystem>.GetInstance().CheckMode(OBRecordSystem.eRecordMode.Record) && VoiceMgr.HasInited && TSingleton<UserData>.GetInstance().YuYinOpen)

            {
                //优先加载语音界面，可以用于语音提示初始化游戏时的进度
                string componentAddr = "UIPrefab/BattleView0613/VoiceRoot";
                var componentPrefab = (GameObject)cybeZo.FS.LoadUI(componentAddr, typeof(GameObject));
                if (componentPrefab != null)
                {
                    GameObject component = UI_AddChild(_staticRoot.gameObject, componentPrefab);
                    if (component != null)
                    {
                        component.name = "VoiceRoot";
                    }
                }
            }

			// Training, practice and the two MMMOBA modes get the compact widget set, with
			// BattleShopButton kept as the shop button.
			if(TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.MMTrainingCampMap
               || TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.CMMPractiseMap
			   || TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.MMMOBA_TEST_2
			   || TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.MMMOBA_MW_1)
            {
			#region 抽取出来，平台轮巡的时候可能会用到，加载战斗Mini界面
                components = new string[] {"BattleItem", "BackHomeButton", "Relive"
                                      , "MiniMap", "BattleNoticePanel"
                                      , "TeamScore", "BattleGold", "BattleShopButton"};
                count = components.Length;
                for (int i = 0; i < components.Length; ++i)
                {
                    string componentAddr = "UIPrefab/BattleView0613/" + components[i];
                    GameObject componentPrefab = (GameObject)cybeZo.FS.LoadUI(componentAddr, typeof (GameObject));
                    TSingleton<LevelInfoManager>.GetInstance().m_BattleInitRate.Value = start + (int)(i * range / (float)count);
                    if (componentPrefab != null)
                    {
                        GameObject component;
                        // MiniMap is attached to this object's parent rather than under it, which
                        // is why the end-of-combat cleanup looks it up through transform.parent.
                        if(components[i] == "MiniMap")
                        {
                            component = UI_AddChild(base.gameObject.transform.parent.gameObject, componentPrefab);
                        }
                        else if(components[i] == "BattleNoticePanel")
                        {
                            component = UI_AddChild(this.gameObject, componentPrefab);
                        }
                        else
                        {
                            component = UI_AddChild(_staticRoot.gameObject, componentPrefab);
                        }
                        if (component != null)
                        {
                            component.name = components[i];
                        }
                        
                        // Recorded after the rename, so m_shopBtnGO holds the instance, not the
                        // prefab.
                        if(components[i] == "BattleShopButton")
                        {
                            m_shopBtnGO = component;
                        }
                    }
                    if (ShouldYieldReturn())
                    {
                        yield return null;
                        coroutineTime = Time.realtimeSinceStartup;
                    }
                }
            #endregion
			}
			
			//4v4
			else if(TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.CMMPVPNoticePanelMap)
			{
				//4v4预制体
				components = new string[] {"BackHomeButton", "Relive", "MiniMap", "BattleNoticePanel", "BattleAlarm", "BattleBigMapPanel"
					, "TeamScore", "BattleGold", "BattleShopButton", "BattleTime"};
                // The notice-panel PVP map uses the same loop, but its shop button and notice
                // panel sit directly under this object rather than under StaticRoot.
                count = components.Length;
                for (int i = 0; i < components.Length; ++i)
                {
                    string componentAddr = "UIPrefab/BattleView0613/" + components[i];
                    GameObject componentPrefab = (GameObject)cybeZo.FS.LoadUI(componentAddr, typeof (GameObject));
					TSingleton<LevelInfoManager>.GetInstance().m_BattleInitRate.Value = start + (int)(i * range / (float)count);
                    if (componentPrefab != null)
                    {
                        GameObject component;
                        if(components[i] == "MiniMap")
                        {
                            component = UI_AddChild(base.gameObject.transform.parent.gameObject, componentPrefab);
                        }
                        else if(components[i] == "BattleNoticePanel" || components[i] == "BattleShopButton")
                        {
                            component = UI_AddChild(this.gameObject, componentPrefab);
                        }
                        else
                        {
                            component = UI_AddChild(_staticRoot.gameObject, componentPrefab);
                        }
                        if (component != null)
                        {
                            component.name = components[i];
                        }
						
						if(components[i] == "BattleShopButton")
						{
							m_shopBtnGO = component;
						}
                        

                    }
                    if (ShouldYieldReturn())
                    {
                        yield return null;
						coroutineTime = Time.realtimeSinceStartup;
                    }
                }
			} 
			//5v5神陨
			else if(TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.CMMDragonMap)
			{
				#region 抽取出来，平台轮巡的时候可能会用到，加载战斗Mini界面
				//5v5神陨预制体
				components = new string[] {"BattleItem", "BackHomeButton", "GetEquip", "MiniMapGod", "BattleAlarm", "BattleBigMapGodPanel"
					, "GodBattleNoticePanel", "BattleNoticeWarnPanel", "ReliveGodCD", "TeamScore", "BattleGold", "BattleShopButton", "BattleTime"};
				// Every Dragon map prefab is parented directly to this object, which is why the
				// big-map and ReliveGodCD lookups use paths without the StaticRoot prefix.
				count = components.Length;
				for (int i = 0; i < components.Length; ++i)
				{
					string componentAddr = "UIPrefab/BattleView0613/" + components[i];
					GameObject componentPrefab = (GameObject)cybeZo.FS.LoadUI(componentAddr, typeof (GameObject));
					TSingleton<LevelInfoManager>.GetInstance().m_BattleInitRate.Value = start + (int)(i * range / (float)count);
					if (componentPrefab != null)
					{
						GameObject component = UI_AddChild(base.gameObject, componentPrefab);
						
						if (component != null)
						{
							component.name = components[i];
						}
						
						if(components[i] == "BattleShopButton")
						{
							m_shopBtnGO = component;
						}
					}
					if (ShouldYieldReturn())
					{
						yield return null;
						coroutineTime = Time.realtimeSinceStartup;
					}
				}
				#endregion
			}
			else if(TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.CMMMobaHero5kMap
			        || TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.CMMMobaNew2v2Map
			        || TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.CMMMobaNew3v3Map
			        || TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.CMMMobaNew5v5Map)
					{
				#region 抽取出来，平台轮巡的时候可能会用到，加载战斗Mini界面
						//5v5 3v3新手的预制体
                        if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.CMMMobaNew3v3Map)
                        {
                            // The new 3v3 map gets its own list with TeachTipsPanel and without
                            // BattleAlarm, BattleEye or BackHomeButtonProT, so SetTransButtonState
                            // finds no button there.
                            components = new string[] {
                                "Relive", "MiniMap",
                                "BattleNoticePanel",
                                "BattleBigMapPanel",
                                "BattleFlash",
                                "BackHomeButtonPro",
                                "TeamScore_1",
                                "BattleAttackInfo",
                                "BattleShopButton_5V5",
                                "BattleTacticsButton",
                                "SelectTargetPanel",

                                "BattleTime",
                                "TeachTipsPanel"
                                 };
                        }
                        else
                        {
                            // The back-home tutorial check comes before the 5v5 check, so on any
                            // of these maps an active tutorial selects the list that includes
                            // TeachBackHome.
                            if (TSingleton<SystemSettingManager>.GetInstance().IsActivedBackHomeTeach())
                            {
                                components = new string[] {
                                    "Relive", "MiniMap",
                                    "BattleNoticePanel","BattleAlarm",
                                    "BattleBigMapPanel","BattleEye",
                                    "BattleFlash",
                                    "BackHomeButtonPro", "BackHomeButtonProT",
                                    "TeamScore_1",
                                    "BattleAttackInfo",
                                    "BattleShopButton_5V5",
                                    "BattleTacticsButton",
                                    "SelectTargetPanel",
                                    "TeachBackHome",
                                    "BattleTime"
                                 };
                            }
                            else if(TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.CMMMobaNew5v5Map){
                                components = new string[] {
                                    "Relive", "MiniMap",
                                    "BattleNoticePanel","BattleAlarm",
                                    "BattleBigMapPanel","BattleEye",
                                    "BattleFlash",
                                    "BackHomeButtonPro", "BackHomeButtonProT",
                                    "TeamScore_1",
                                    "BattleAttackInfo",
                                    "BattleShopButton_5V5",
                                    "BattleTacticsButton",
                                    "SelectTargetPanel",
                                    "BattleTime"
                                 };
                            }else {
                                components = new string[] {
                                    "Relive", "MiniMap",
                                    "BattleNoticePanel","BattleAlarm",
                                    "BattleBigMapPanel","BattleEye",
                                    "BattleFlash",
                                    "BackHomeButtonPro", "BackHomeButtonProT",
                                    "TeamScore_1",
                                    "BattleAttackInfo",
                                    "BattleShopButton_5V5",
                                    "BattleTacticsButton",
                                    "SelectTargetPanel",
                                    "BattleTime"

                                 };
                            }
                        }
						// count is taken after a list is chosen, so the 12 progress points are
						// spread over however many entries that list has.
						count = components.Length;
						for (int i = 0; i < components.Length; ++i)
						{
							string componentAddr = "UIPrefab/BattleView0613/" + components[i];
                            // TeachBackHome's path comes from UIPrefabManager.UIDefine rather than
                            // the BattleView0613 folder.
                            if (components[i] == "TeachBackHome")
                            {
                                componentAddr = UIPrefabManager.UIDefine["TeachBackHome"];
                            }
							GameObject componentPrefab = (GameObject)cybeZo.FS.LoadUI(componentAddr, typeof (GameObject));
							TSingleton<LevelInfoManager>.GetInstance().m_BattleInitRate.Value = start + (int)(i * range / (float)count);
							if (componentPrefab != null)
							{
								GameObject component;
								if(components[i] == "MiniMap")
								{
									component = UI_AddChild(base.gameObject.transform.parent.gameObject, componentPrefab);
								}
								else if(components[i] == "BattleNoticePanel" || components[i] == "SelectTargetPanel" || components[i] == "BattleShopButton_5V5")
								{
									component = UI_AddChild(this.gameObject, componentPrefab);
								}
								else
								{
									component = UI_AddChild(_staticRoot.gameObject, componentPrefab);
								}
								if (component != null)
								{
									component.name = components[i];
								}
								if(components[i] == "BattleShopButton_5V5")
								{
									m_shopBtnGO = component;
								}
								
								if(components[i] == "BackHomeButtonPro")
								{
									m_backBtnGO = component;
								}
								
								// The teleport button and the tutorial object are kept but start
								// inactive; SetTransButtonState later shows the teleport button.
								if(components[i] == "BackHomeButtonProT")
								{
									m_backTBtnGO = component;
									component.SetActive(false);
								}
                                if (components[i] == "TeachBackHome")
                                {
                                    mBackHomeTeachObj = component;
                                    component.SetActive(false);
                                }
							
								
							}
							if (ShouldYieldReturn())
							{
								yield return null;
								coroutineTime = Time.realtimeSinceStartup;
							}
						}
					// TeamWall is looked up only on these MOBA modes and in observer mode;
					// elsewhere m_teamWall stays null and the battle-open and Load handlers skip
					// it.
					m_teamWall = GameObject.Find("TeamWall");
				#endregion
			}else{
				#region 抽取出来，平台轮巡的时候可能会用到，加载战斗Mini界面
				//1v1 2v2的预制体
				components = new string[] {"Relive", "MiniMap", "BattleNoticePanel", "BattleAlarm", "BattleBigMapPanel", "BattleEye", "BattleFlash"
					,"BackHomeButtonPro", "BackHomeButtonProT", "TeamScore_1", "BattleAttackInfo", "SelectTargetPanel"
					, "BattleShopButton_5V5", "BattleTime"};
				// All remaining map modes use this list, with the same placement and reference
				// rules as the MOBA branch.
				count = components.Length;
				for (int i = 0; i < components.Length; ++i)
				{
					string componentAddr = "UIPrefab/BattleView0613/" + components[i];
					GameObject componentPrefab = (GameObject)cybeZo.FS.LoadUI(componentAddr, typeof (GameObject));
					TSingleton<LevelInfoManager>.GetInstance().m_BattleInitRate.Value = start + (int)(i * range / (float)count);
					if (componentPrefab != null)
					{
						GameObject component;
						if(components[i] == "MiniMap")
						{
							component = UI_AddChild(base.gameObject.transform.parent.gameObject, componentPrefab);
						}
						else if(components[i] == "BattleNoticePanel" || components[i] == "SelectTargetPanel" || components[i] == "BattleShopButton_5V5")
						{
							component = UI_AddChild(this.gameObject, componentPrefab);
						}
						else
						{
							component = UI_AddChild(_staticRoot.gameObject, componentPrefab);
						}
						if (component != null)
						{
							component.name = components[i];
						}
						if(components[i] == "BattleShopButton_5V5")
						{
							m_shopBtnGO = component;
						}

						if(components[i] == "BackHomeButtonPro")
						{
							m_backBtnGO = component;
						}

						if(components[i] == "BackHomeButtonProT")
						{
							m_backTBtnGO = component;
							component.SetActive(false);
						}


					}
					if (ShouldYieldReturn())
					{
						yield return null;
						coroutineTime = Time.realtimeSinceStartup;
					}
				}
				#endregion
			}

            // A BackHomeButton under StaticRoot exists for the compact and notice-panel lists;
            // when that path is absent the BackHomeButtonPro instance is used.
            Transform trans = transform.Find(@"StaticRoot/BackHomeButton");
            if (trans != null)
            {
                objHomeButton = trans.gameObject;
            }
            else
            {
                //回城按钮
                objHomeButton = m_backBtnGO;
            }
            if (objHomeButton != null)
            {
                // The same transform is handed to BattleTeachTPSys, whose IsShowBackHomeButton
                // flag the polling loop keeps in step with the button.
                Singleton<BattleTeachTPSys>.GetInstance().transBackHomeButton = objHomeButton.transform;
            }
        }
        // Set in both player and observer mode, after that mode's widgets are built.
        TSingleton<CombatDataRemoteManager>.GetInstance().CombatUILoadComplete = true;

        //加载动态图集
        InitAtlas();
    }

    //战斗开始初始化只会使用一次的组件
    private void InitCommonComponent()
    {
        // Runs once near the start of InitComponent in both player and observer mode; these two
        // panels go under this object, Signal under StaticRoot.
        string[] components = { "TipsInfo", "PVPBroadcastPanel" };
        for (int i = 0; i < components.Length; ++i)
        {
            string componentAddr = "UIPrefab/BattleView0613/" + components[i];
            var componentPrefab = (GameObject)cybeZo.FS.LoadUI(componentAddr,typeof(GameObject));
            if (componentPrefab != null)
            {
                GameObject component = UI_AddChild(this.gameObject, componentPrefab);
                component.name = components[i];
            }
        }

        //加载信号
        string componentS = "UIPrefab/BattleView0613/Signal";
        var componentPrefabs = (GameObject)cybeZo.FS.LoadUI(componentS, typeof(GameObject));
        if(componentPrefabs != null)
        {
            GameObject component = UI_AddChild(this._staticRoot.gameObject, componentPrefabs);
            component.name = "Signal";
        }

        //加载塔的血条
        var res = cybeZo.FS.LoadUI("UIPrefab/BattleView0613/TowerHp");
        // The tower hit-point bar is instantiated without a parent and kept hidden until
        // OnTargetChanged picks a tower or crystal; its Bar child must carry a ClipMesh.
        towerGo = (GameObject.Instantiate(res)) as GameObject;
        towerGo.SetActive(false);
        m_towerGoSlider = towerGo.transform.Find("Bar").GetComponent<ClipMesh>(); 
        
        // The teleport teaching panel is added only while NewComerSystem asks for it, and keeps
        // its prefab name.
        if(TSingleton<NewComerSystem>.GetInstance().isShowTPTeach)
        {
            string tpTeachStr = "UIPrefab/Teach/BattleTeachTPPanel";
            var tpTeachGO = cybeZo.FS.LoadUI(tpTeachStr);
            if (tpTeachGO != null)
            {
                GameObject component = UI_AddChild(this.gameObject, tpTeachGO);
                component.name = tpTeachGO.name;
            }
        }
    }
    #region OB 相关

    private void InitObserverComponent()
    {
        // Observer widgets come from UIPrefab/BattleView/Observer and are all attached under this
        // object.
        bool isMobile = true;
        if (isMobile)
        {
            //添加移动端观战界面
            string[] observerComponents = { "ObTeamScore", "ObOperatePanel", "BattleTime"};

            for (int i = 0; i < observerComponents.Length; ++i)
            {
                string componentAddr = "UIPrefab/BattleView/Observer/" + observerComponents[i];
                GameObject componentPrefab = (GameObject)cybeZo.FS.LoadUI(componentAddr, typeof(GameObject));
                if (componentPrefab != null)
                {
                    GameObject component = UI_AddChild(this.gameObject, componentPrefab);
                    if (component != null)
                    {
                        component.name = observerComponents[i];
                    }
                }
            }
        }
        else
        {

            if (gameObject.GetComponent<PcObCameraStretch>() == null)
            {
                
                gameObject.AddComponent<PcObCameraStretch>();
            }

            string[] observerComponents = { "Battle_View", "PcBatttleHeroPanel", "PcObTeamScore", "PcBattle_Kill","PcBatttleDragonPanel", "PcBatttleContrast" };

            for (int i = 0; i < observerComponents.Length; ++i)
            {
                string componentAddr = "UIPrefab/BattleView/PcObserver/" + observerComponents[i];

                GameObject componentPrefab = (GameObject)cybeZo.FS.LoadUI(componentAddr, typeof(GameObject));
                if (componentPrefab != null)
                {
                    GameObject component = UI_AddChild(this.gameObject, componentPrefab);
                    if (component != null)
                    {
                        component.name = observerComponents[i];
                    }
                }
            }
        }

        //不管固定比例方案还是pc方案都要加载的组件
        string[] components = { "MiniMap", "BattleNoticePanel", "Joysticks"};

        for (int i = 0; i < components.Length; ++i)
        {
            string componentAddr = "UIPrefab/BattleView0613/" + components[i];
            GameObject componentPrefab = (GameObject)cybeZo.FS.LoadUI(componentAddr, typeof(GameObject));
            if (componentPrefab != null)
            {
                
                GameObject component = UI_AddChild(this.gameObject, componentPrefab);
                if (component != null)
                {
                    component.name = components[i];
                }
            }
        }

        // The observer branch looks up TeamWall too, so Load and the battle-open handler work in
        // spectator mode.
        m_teamWall = GameObject.Find("TeamWall");

        //下次进来此模式的时候再激活
        EasyJoystickNGUI.Instance("0").gameObject.SetActive(false);
        EasyJoystickNGUI.Instance("0").gameObject.SetActive(false);

        //加载GM按钮
        {
            string componentAddr = "UIPrefab/GM/GMButton";
            var componentPrefab = (GameObject) cybeZo.FS.LoadUI(componentAddr, typeof(GameObject));
            if (componentPrefab != null)
            {
                GameObject component = UI_AddChild(this.gameObject, componentPrefab);
            }
        }
    }
#endregion

    private void InitAtlas()
    {
        TSingleton<DynamicAtlas>.GetInstance().InitBattleViewAtlas();
    }

    private void InitEasyTouch()
    {
        //是否开启移动攻击
        if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.CMMMobaNew5v5Map)
        {
            // On the new 5v5 map the EASTWOOD attack style sets DefaultSetting_IsMoveAttack to
            // true; other modes leave the setting as it was.
            if (DefaultSettingDefine.AttackStateType == ATTACK_ST.ATTACK_ST_EASTWOOD)
            {
                DefaultSettingDefine.DefaultSetting_IsMoveAttack = true;
            }
        }

        // Joystick 0 is the direction stick: it is activated and its visibility follows
        // IsDirectionTouch.
        if (EasyJoystickNGUI.Instance("0") != null)
        {
            EasyJoystickNGUI.Instance("0").isActivated = true;
            HideDirectionTouch(DefaultSettingDefine.IsDirectionTouch);
        }

        if (EasyJoystickNGUI.Instance("1") != null)
        {
            EasyJoystickNGUI.Instance("1").isActivated = true;
            // OutValue is derived from the skill cancel area: a SkillCancelArea of 3 gives 3*2+1 =
            // 7.
            EasyJoystickNGUI.Instance("1").OutValue = DefaultSettingDefine.SkillCancelArea * 2 + 1;
        }
        
        if (EasyJoystickNGUI.Instance("2") != null)
        {
            EasyJoystickNGUI.Instance("2").OutValue = DefaultSettingDefine.SkillCancelArea * 2 + 1;
        }

        EasyTouch.instance.easyTouchCamera = Camera.main;

        // In PVP the pick mask is rebuilt from 0 to hold only the enemy team's Walk, Building,
        // Solider and Hero layers plus Solider_3 and Ground. Example: EnmyTeamID 2 selects Walk_2,
        // Building_2, Solider_2 and Hero_2.
        if (TSingleton<CombatDataRemoteManager>.GetInstance().comBatModel == CombatModel.CM_PVP)
        {
            EasyTouch.instance.pickableLayers = 0;
            EasyTouch.instance.pickableLayers |= 1 << LayerMask.NameToLayer("Walk_" + LevelInfoManager.GetInstance().EnmyTeamID);
            EasyTouch.instance.pickableLayers |= 1 << LayerMask.NameToLayer("Building_" + LevelInfoManager.GetInstance().EnmyTeamID);
            EasyTouch.instance.pickableLayers |= 1 << LayerMask.NameToLayer("Solider_" + LevelInfoManager.GetInstance().EnmyTeamID);
            EasyTouch.instance.pickableLayers |= 1 << LayerMask.NameToLayer("Hero_" + LevelInfoManager.GetInstance().EnmyTeamID);
            EasyTouch.instance.pickableLayers |= 1 << LayerMask.NameToLayer("Solider_3");
            EasyTouch.instance.pickableLayers |= 1 << LayerMask.NameToLayer("Ground");

            // Observers can also pick the player team's four layers, so either side's units
            // respond to touch.
            if (TSingleton<LevelInfoManager>.GetInstance().m_bObserverMode == true)
            {
                EasyTouch.instance.pickableLayers |= 1 << LayerMask.NameToLayer("Walk_" + LevelInfoManager.GetInstance().PlayerTeamID);
                EasyTouch.instance.pickableLayers |= 1 << LayerMask.NameToLayer("Building_" + LevelInfoManager.GetInstance().PlayerTeamID);
                EasyTouch.instance.pickableLayers |= 1 << LayerMask.NameToLayer("Solider_" + LevelInfoManager.GetInstance().PlayerTeamID);
                EasyTouch.instance.pickableLayers |= 1 << LayerMask.NameToLayer("Hero_" + LevelInfoManager.GetInstance().PlayerTeamID);
            }
        }

        // Joystick settings are applied last, after activation and the pick mask.
        DefaultSettingDefine.SettingExactJoyStick();
    }


    /// <summary>
    /// 方向摇杆是否处理隐藏
    /// </summary>
    /// <param name="mIsOpen"></param>
    private void HideDirectionTouch(bool mIsOpen)
    {
        // True sets the stick's alpha to 0 and false to 1; the stick stays activated either way,
        // so only its visibility changes.
        UIWidget mDirectionRect = EasyJoystickNGUI.Instance("0").GetComponent<UIWidget>();
        if (mDirectionRect != null)
        {
            if (mIsOpen == false)
            {
                mDirectionRect.alpha = 1.0f;
            }
            else if (mIsOpen == true)
            {
                mDirectionRect.alpha = 0.0f;
            }
        }
    }


    private void OnDestroy()
    {
        // Removes each listener Start registered, so no manager receives events after this object
        // is gone.
        UIEventManager.Instance.RemoveEventListener(UIEventDefine.ButtonEvent.ClickBattleShopButton, OnClickShopButton);
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.ActiveActorChange, _OnActiveActorChanged);
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.BattleOpenOk, _OnBattleOpen);
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.ActorDead, _OnActorDead);
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.ActorRespawn, _OnActorRespawn);
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.BattleEnd, _OnBattleEnd);
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.CombatEnd, OnCombatEndReport);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(EUILogicEvent.EUILogicEvent_ActiveBattleBigMap_3v3, _OnNotifyActiveBattleBigMap_3v3);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(EUILogicEvent.EUILogicEvent_Battle_Tips, OnNotifyBattleTips);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(EUILogicEvent.EUILogicEvent_Battle_CommonBattleTips, OnNotifyCommonBattleTips);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(EUILogicEvent.EUILogicEvent_Battle_Capitulate_Vote, OnNotifyCapitulateVote);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(EUILogicEvent.EUILogicEvent_Battle_NotifyObGameState, NotifyOBGameState);

        SkillButtonPressEffect.Instance.Dispose();
        BvEventProcess.Instance.Dispose();
        mCachedUIParticleCamera = null;
        m_CameraRoot = null;
        m_BindController = null;
        // Atlases set up by InitAtlas are cleared here as well as in the end-of-combat cleanup.
        TSingleton<DynamicAtlas>.GetInstance().ClearAllAtlas();

        // The hero's target listener and the tower's hit-point listener are detached so those
        // characters stop calling into this destroyed manager.
        if (actor != null)
        {
            actor.RemovetargetChangeListener(OnTargetChanged);
        }
        if (towerActor != null)
        {
            if (towerActor.DynamicData != null)
            {
                towerActor.DynamicData.RemoveDataChangeListener((int)DataDefine.EACTORDATA.HERO_CURR_HP, updateBlood);
            }
        }

        // Clearing the instance lets the next battle's manager register itself in Awake.
        Instance = null;
    }

    //延迟初始化屏幕触摸
    IEnumerator DelayInitTouch(float fTime)
    {
        yield return new WaitForSeconds(fTime);

        InitEasyTouch();
    }

    /// <summary>
    /// Active hero of the player's team whose target changes drive the tower bar.
    /// </summary>
    private DynamicCharactor actor;
    /// <summary>
    /// Tower or crystal currently shown by towerGo; its HERO_CURR_HP listener is removed before
    /// another target replaces it.
    /// </summary>
    private DynamicCharactor towerActor;
    private GameObject towerGo;
    /// <summary>
    /// Fill mesh of the tower bar's Bar child, driven by updateBlood.
    /// </summary>
    ClipMesh m_towerGoSlider;

    private void OnTargetChanged(DynamicCharactor Cur, DynamicCharactor Last)
    {
        // Target changes before InitCommonComponent has created towerGo are ignored.
        if (null == towerGo)
        {
            return;
        }

        if (towerActor.IsValid())
        {
            // The old tower or crystal loses its hit-point listener before the new target is
            // examined, so only one structure feeds updateBlood at a time.
            if (towerActor.staticData.RoleType == DataDefine.EACTORROLETYPE.AT_MONSTER_TOWER
                || towerActor.staticData.RoleType == DataDefine.EACTORROLETYPE.AT_MONSTER_CRYSTAL)
            {
                towerActor.DynamicData.RemoveDataChangeListener((int)DataDefine.EACTORDATA.HERO_CURR_HP, updateBlood);
                towerActor = null;
            }
        }
        if (Cur.IsValid())
        {
            // A tower shows the bar at normal scale and a crystal at 1.5x width and depth, both
            // placed at the target's Dummy_foot transform; any other or invalid target hides the
            // bar.
            if (Cur.staticData.RoleType == DataDefine.EACTORROLETYPE.AT_MONSTER_TOWER)
            {
                towerGo.SetActive(true);
                towerActor = Cur;
                // Listening to current HP lets updateBlood refresh the fill as the structure takes
                // damage.
                towerActor.DynamicData.AddDataChangeListener((int)DataDefine.EACTORDATA.HERO_CURR_HP, updateBlood);
                Transform t = towerActor.findUserTransform("Dummy_foot");
                towerGo.transform.position = t.position;
                towerGo.transform.localScale = Vector3.one;
            }
            else if (Cur.staticData.RoleType == DataDefine.EACTORROLETYPE.AT_MONSTER_CRYSTAL)
            {
                towerGo.SetActive(true);
                towerActor = Cur;
                towerActor.DynamicData.AddDataChangeListener((int)DataDefine.EACTORDATA.HERO_CURR_HP, updateBlood);
                Transform t = towerActor.findUserTransform("Dummy_foot");
                towerGo.transform.position = t.position;
                towerGo.transform.localScale = new Vector3(1.5f, 1, 1.5f);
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
    private void updateBlood(int cur, int last)
    {
        // The callback's arguments are ignored; current and maximum HP are read fresh, and a
        // missing actor or a failed lookup leaves the bar unchanged.
        if(towerActor == null || towerActor.DynamicData == null)
        {
            return;
        }

        int value;
        if (!towerActor.DynamicData.GetValue((int)DataDefine.EACTORDATA.HERO_CURR_HP, out value))
        {
            return;
        }

        int maxValue;
        if (!towerActor.DynamicData.GetValue((int)DataDefine.EACTORDATA.HERO_CURR_HP_LIMIT, out maxValue))
        {
            return;
        }

        // A non-positive maximum is treated as 1, avoiding a division by zero.
        if(maxValue <= 0)
        {
            maxValue = 1;
        }

        // HP maps onto 0.1..0.9 of the mesh: 500 of 1000 HP gives 0.8*500/1000+0.1 = 0.5, and 0 HP
        // gives 0.1 just before the bar is hidden.
        m_towerGoSlider.FilledFill(0.8f * value / maxValue + 0.1f);
        if (value == 0)
        {
            towerGo.SetActive(false);
        }
        
        // The camera root is reassigned on every update, after the fill is set.
        m_towerGoSlider.cameraRoot = m_CameraRoot;
            
    }


    /// <summary>
    /// 商店按钮点击回调
    /// </summary>
    /// <param name="param"></param>
    private void OnClickShopButton(object param)
    {
        // Clicks are ignored until BvEventProcess has an active hero.
        if (BvEventProcess.Instance.CurActiveHero == null)
        {
            return;
        }

        bool squareStateActive = false;
        BvEventProcess.Instance.CurActiveHero.GetState((int)DataDefine.EACTORDATA.STATE_SHOP,ref squareStateActive);

        // The shop panel is fetched from the UI manager and shown, and b_OpenShop records that it
        // was opened from this button.
        PlayerUIManager.UIManager.Instance.GetPanel<BattleShopPanel>(UIPrefabManager.UIDefine["BattleShopPanel"],true).Show();
        b_OpenShop = true;
    }
#region OnCombatEnd For CombatReporter
    private void OnCombatEndReport(System.Object raiser, System.EventArgs e)
    {
        // The listener is removed first, so a repeated CombatEnd event cannot start a second
        // result flow.
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.CombatEnd, OnCombatEndReport);
        Debug.Log(UIHelper.getString(175));
		// The practice map shows the PVE result with the event's arguments; every other mode goes
		// through the PVP result.
		if(TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.CMMPractiseMap)
		{
			CombatEndArgs args = e as CombatEndArgs;
			Debug.Log(UIHelper.getString(176));
			StartCoroutine(ShowPVEResult(args));
		}
		else
		{
			StartCoroutine(ShowPVPResult());
			Debug.Log(UIHelper.getString(177));
            // On the new 5v5 map with quality above low, the shadow mesh is moved to the End layer
            // when it exists.
            if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.CMMMobaNew5v5Map &&
                TSingleton<QualityManager>.GetInstance().QualityModel != EffectQuality.Qulity_Low &&
                FS_ShadowManager.Manager().ShadowMesh != null)
            {
                FS_ShadowManager.Manager().ShadowMesh.gameObject.layer = LayerMask.NameToLayer("End");
            }
		}
    }

    /// <summary>
    /// Cleanup before the result panel: washes the object cache, pads the wait to at least 5.5
    /// seconds, unloads unused assets, clears atlases, destroys MiniMap and StaticRoot's children,
    /// then forces a collection.
    /// </summary>
    private IEnumerator _WashSomeResource()
    {
        float tBegin = Time.realtimeSinceStartup;
        yield return StartCoroutine(TSingleton<GameObjectCacheMgr>.GetInstance().WashSome());
        float tEnd1 = Time.realtimeSinceStartup;
        float dt = (tEnd1 - tBegin);
        DevDebug.LogError("ShowPVPResult: WashSome dt=" + dt);
        
        // Example: if WashSome took 2 seconds the coroutine waits 3.5 more; if it took 6 it
        // continues at once.
        if (dt < 5.5f)
        {
            yield return new WaitForSeconds(5.5f - dt);
        }
        FS.UnloadUnusedAssets();
        yield return new WaitForSeconds(0.05f);
        TSingleton<DynamicAtlas>.GetInstance().ClearAllAtlas();
       
        //减少对象
        if (null != transform)
        {
            // MiniMap was attached to the parent in InitComponent, so it is looked up there.
            Transform minimap = transform.parent.FindChild("MiniMap");
            if (null != minimap)
            {
                Object.Destroy(minimap.gameObject);
            }
			if (null != _staticRoot)
			{
				// Destroying StaticRoot's children removes most battle widgets, and the null
				// reference means later steps no longer reach them.
				NGUITools.DestroyChildren(_staticRoot);
				_staticRoot = null;
			}
        }

        // Waits one frame so the destroyed objects are gone before the collection runs.
        yield return 1;
        FS.GC_Collect();
       
        float tEnd2 = Time.realtimeSinceStartup;
        dt = (tEnd2 - tEnd1);
        DevDebug.LogError("ShowPVPResult: UnloadUnusedAssets dt=" + dt);
    }

	//显示PVP结算界面
	private IEnumerator ShowPVPResult()
	{
        // The result panel appears only after the cleanup finishes, so at least 5.5 seconds after
        // combat end.
        yield return StartCoroutine(_WashSomeResource());
                
        if (PlayerUIManager.UIManager.Instance.GetPanelWithType<DetailInfoTipPanel>() != null)
        {
            PlayerUIManager.UIManager.Instance.GetPanelWithType<DetailInfoTipPanel>().Hide();
        }

        // For 5v5 observers the NGUI root switches to the phone's fixed height before the result
        // panel is shown.
        if (TSingleton<LevelInfoManager>.GetInstance().m_bObserverMode == true && TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.PlayerNumberMode_5v5 &&
            battleNGUISize)
		{
			battleNGUISize.manualHeight = NGUISize.Instance.PhoneFixedHeight;
		}
		// The Dragon map shows no end panel from this method.
		if(TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.CMMDragonMap)
		{
		}
		else
		{
			BattleEndPanel bForm = PlayerUIManager.UIManager.Instance.GetPanel<BattleEndPanel>(UIPrefabManager.UIDefine["BattleEndPanel"], true);
			bForm.Show();
		}
	}

    private IEnumerator ShowPVEResult(CombatEndArgs e)
    {
        // Result code 1 means the player's team won, 2 any other winner; together with the reason
        // and kill count it is passed to CombatReporterDataManager before the cleanup starts.
        int iReslut = 0;
        if (e.WinTeam == LevelInfoManager.GetInstance().PlayerTeamID)
        {
            iReslut = 1;
        }
        else
        {
            iReslut = 2;
        }
        int iReason = e.Reason;
        int iKillNum = e.KillNum;
        string strReason = string.Empty;
        strReason = CombatReporterDataManager.GetInstance().Battle_End_Information(iReslut, iReason, iKillNum);

        yield return StartCoroutine(_WashSomeResource());
		//显示结算界面
		 BattleEndPanel bForm = PlayerUIManager.UIManager.Instance.GetPanel<BattleEndPanel>(UIPrefabManager.UIDefine["BattleEndPanel"], true);
		bForm.Show();
		
		// The final two-second wait runs after the panel is already shown.
		yield return new WaitForSeconds(2);
    }
    #endregion
    private IEnumerator ListenHomeButtonCondition()
    {
        // Bit 0 of the active hero's VisibleMask decides visibility: mask 5 (binary 101) shows the
        // button, mask 4 hides it.
        int iMask = 1;
        // The loop has no exit; it ends when this object is destroyed.
        while (true)
        {
            yield return new WaitForSeconds(0.2f);
            if (BvEventProcess.Instance.CurActiveHero != null && objHomeButton != null)
            {
                if ((BvEventProcess.Instance.CurActiveHero.VisibleMask & iMask) != 0)
                {
                    // State is pushed only on a change, so BattleTeachTPSys and UIController are
                    // not notified every 0.2 seconds.
                    if (!objHomeButton.activeSelf)
                    {
                        objHomeButton.SetActive(true);
                        Singleton<BattleTeachTPSys>.GetInstance().IsShowBackHomeButton.Value = true;
                        UIController.backHomeState = BackHomeState.Show;
                    }
                }
                else
                {
                    if (objHomeButton.activeSelf)
                    {
                        objHomeButton.SetActive(false);
                        Singleton<BattleTeachTPSys>.GetInstance().IsShowBackHomeButton.Value = false;
                        UIController.backHomeState = BackHomeState.Hide;
                    }
                }
            }
        }
    }

    public static void SetActiveUIParticleCamera(bool active)
    {
        // Searches the enabled cameras only while nothing is cached; if several sit on UI_Particle
        // the last one found wins. Caching matters because a deactivated camera no longer appears
        // in Camera.allCameras, so it could not be found again to reactivate.
        if (null == mCachedUIParticleCamera)
        {
            foreach (Camera c in Camera.allCameras)
            {
                if (c.gameObject.layer == LayerMask.NameToLayer("UI_Particle"))
                {
                    mCachedUIParticleCamera = c;
                }
            }
        }

        if (mCachedUIParticleCamera != null)
        {
            mCachedUIParticleCamera.gameObject.SetActive(active);
        }
    }

    private void _OnActorDead(object sender, System.EventArgs e)
    {
        // Only the main hero's death disables the direction stick; other actors and senders that
        // are not characters are ignored.
        DynamicCharactor dynamicCharactor = sender as DynamicCharactor;
        if(dynamicCharactor == null)
        {
            return;
        }

        if (dynamicCharactor.InstanceID != TSingleton<LevelInfoManager>.GetInstance().GetMainHeroID())
        {
            return;
        }

        EasyJoystickNGUI.Instance("0").enabled = false;
    }

    private void _OnActorRespawn(object sender, System.EventArgs e)
    {
        DynamicCharactor dynamicCharactor = sender as DynamicCharactor;
        if(dynamicCharactor == null)
        {
            return;
        }

        if (dynamicCharactor.InstanceID != TSingleton<LevelInfoManager>.GetInstance().GetMainHeroID())
        {
            return;
        }

        m_ActorDead = false;
        BattleShopPanel panel = PlayerUIManager.UIManager.Instance.GetPanelWithType<BattleShopPanel>();
        // The stick is re-enabled only when the shop panel is absent or hidden.
        if (panel == null || !panel.IsShow)
        {
            EasyJoystickNGUI.Instance("0").enabled = true;
        }
    }

    private void _OnBattleEnd(object sender, System.EventArgs e)
    {
        // Both sticks are disabled at battle end, each only if present.
        if (EasyJoystickNGUI.Instance("0") != null)
        {
            EasyJoystickNGUI.Instance("0").enabled = false;
        }
        
        if (EasyJoystickNGUI.Instance("1") != null)
        {
            EasyJoystickNGUI.Instance("1").enabled = false;
        }
    }


    /// <summary>
    /// First child of the big-map panel's Center node, found on the first notification and cached
    /// afterwards.
    /// </summary>
    private GameObject objBattleBigMap_3v3 = null;
    private void _OnNotifyActiveBattleBigMap_3v3(object param)
    {
        // param must be a boxed bool.
        bool bShow = (bool)param;

        if(null == objBattleBigMap_3v3)
        {
            // On the Dragon map the panel sits directly under this object, elsewhere under
            // StaticRoot, matching where InitComponent parented it; if Center has no children yet
            // the lookup is retried on the next notification.
            if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.CMMDragonMap)//5v5神陨
            {
                Transform trans = transform.Find(@"BattleBigMapGodPanel/Center");
                if (trans.childCount > 0)
                {
                    objBattleBigMap_3v3 = trans.GetChild(0).gameObject;
                }
            }
            else
            {
                Transform trans = transform.Find(@"StaticRoot/BattleBigMapPanel/Center");
                if (trans.childCount > 0)
                {
                    objBattleBigMap_3v3 = trans.GetChild(0).gameObject;
                }
            }
        }

        if (null != objBattleBigMap_3v3)
        {
            objBattleBigMap_3v3.SetActive(bShow);
        }
    }
    private Transform mBuyLiveTrans;
    /// <summary>
    /// Shows or hides ReliveGodCD, which only the Dragon map creates; when shown it sits at the
    /// origin, or 120 units lower when bFreeEquip is true.
    /// </summary>
    public void SetGodBuyLiveState(bool bShow, bool bFreeEquip)
    {
        if(mBuyLiveTrans == null)
        {
            // The lookup is cached once it succeeds; on maps without the widget it repeats on each
            // call and does nothing.
            mBuyLiveTrans = transform.Find("ReliveGodCD");
        }

        if(mBuyLiveTrans != null)
        {
            mBuyLiveTrans.gameObject.SetActive(bShow);
            if(bShow == true)
            {
                Vector3 pos = Vector3.zero;
                if(bFreeEquip == true)
                {
                    pos.y = -120;
                }

                mBuyLiveTrans.localPosition = pos;
            }
        }
    }


    private void OnNotifyCapitulateVote(object param)
    {
        // Unsubscribing on the first notification means only the first vote opens the panel.
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(EUILogicEvent.EUILogicEvent_Battle_Capitulate_Vote, OnNotifyCapitulateVote);

        // Skipped in 1v1 and in observer mode; param must be a CapitulateVoteParam.
        if (TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode != CombatPlayerNumberMode.PlayerNumberMode_1v1 && !TSingleton<LevelInfoManager>.GetInstance().m_bObserverMode)
        {
            var tParam = (CapitulateVoteParam)param;
            PlayerUIManager.UIManager.Instance.GetPanel<CapitulateNewPanel>(UIPrefabManager.UIDefine["BattleCapitulatePrefab"], true).Show(tParam);
        }
    }

    private BattleUIController mUIController = null;

    private void OnNotifyBattleTips(object param)
    {
        if (UIController != null)
        {
            UIController.OnNotifyBattleTips(param);
        }
    }

    private void OnNotifyCommonBattleTips(object param)
    {
        // param must be a CommonBattleTipsParam; its content is decoded by BattleUIController
        // before output with the given color, and tips are dropped when no BattleViewTips instance
        // exists.
        CommonBattleTipsParam tParam = (CommonBattleTipsParam)param;

        if (BattleViewTips.Instance == null)
        {
            return;
        }

        string content = BattleUIController.DecodeBattleTipsContent(tParam.content);
        BattleViewTips.Instance.OutputTips(BattleViewTips.TipsSource.Default, content, tParam.color);
    }
    /// <summary>
    /// Hides the water and switches the grass's shared material to Transparent/Cutout/Diffuse;
    /// because the material is shared, every renderer using it changes.
    /// </summary>
    private void CloseSceneEffect()
    {
        if(mwater != null)
	   		mwater.SetActive(false);
	   	if(mgrassRender!=null)
			mgrassRender.sharedMaterial.shader=Shader.Find("Transparent/Cutout/Diffuse");
    }
    /// <summary>
    /// Inserts a new parent named name in obj's place: the wrapper copies obj's local pose under
    /// the old parent (or its world pose for a root), obj moves under it, and an ObjectCulling
    /// initialised with obj plus a MeshRenderer are added. Returns null for a null obj.
    /// </summary>
    public GameObject AddCulling(GameObject obj, string name = "CullingParent")
    {
        if (null == obj)
        {
            return null;
        }

        GameObject goCulling = new GameObject(name);
        if(null == obj.transform.parent)
        {
            goCulling.transform.position = obj.transform.position;
            goCulling.transform.rotation = obj.transform.rotation;
        }
        else
        {
            goCulling.transform.parent = obj.transform.parent;
            goCulling.transform.localPosition = obj.transform.localPosition;
            goCulling.transform.localRotation = obj.transform.localRotation;
        }
        

        // Assigning parent keeps obj's world pose, so the object stays where it was inside its new
        // wrapper.
        obj.transform.parent = goCulling.transform;

        if (null == goCulling.GetComponent<ObjectCulling>())
        {
            ObjectCulling tCulling = goCulling.AddComponent<ObjectCulling>();
            tCulling.Init(obj);
            if(null == goCulling.GetComponent<MeshRenderer>())
                goCulling.AddComponent<MeshRenderer>();
        }

        return goCulling;
    }

    /// <summary>
    /// 初始化区域ai
    /// </summary>
    private void InitEyeAIArea()
    {
        // Each child of eye_point becomes one EyeAIArea: grandchildren whose lowercased names
        // start with b widen a bounding box in the x/z plane, and names starting with e add a
        // point to posList.
        GameObject trail = GameObject.Find("eye_point");
        if (trail != null)
        {
            for (int i = 0; i < trail.transform.childCount; ++i)
            {
                EyeAIArea ai = new EyeAIArea();
                Transform ch = trail.transform.GetChild(i);
                for (int t = 0; t < ch.childCount; ++t)
                {
                    if (ch.GetChild(t).name.ToLower().StartsWith("b"))
                    {
                        // World z is stored in the y component of min, max and the posList points.
                        if (ch.GetChild(t).position.x < ai.min.x)
                        {
                            ai.min.x = ch.GetChild(t).position.x;
                        }
                        if (ch.GetChild(t).position.z < ai.min.y)
                        {
                            ai.min.y = ch.GetChild(t).position.z;
                        }
                        if (ch.GetChild(t).position.x > ai.max.x)
                        {
                            ai.max.x = ch.GetChild(t).position.x;
                        }
                        if (ch.GetChild(t).position.z > ai.max.y)
                        {
                            ai.max.y = ch.GetChild(t).position.z;
                        }
                    }

                    if (ch.GetChild(t).name.ToLower().StartsWith("e"))
                    {
                        ai.posList.Add(new Vector2(ch.GetChild(t).position.x, ch.GetChild(t).position.z));
                    }
                }

                TSingleton<EyeAiInfoManager>.GetInstance().AddEyeAIArea(ai);
            }
        }
    }

    private void NotifyOBGameState(object param)
    {
        // param must be a GameStateParam; the state is stored in LevelInfoManager before any panel
        // change.
        GameStateParam tParam = (GameStateParam)param;
        OBGameState gameState = (OBGameState)tParam.gameState;
        TSingleton<LevelInfoManager>.GetInstance().obGameState = gameState;
        if (gameState == OBGameState.Continue)
        {
            // Continue with a playTime of 0 or less only updates the stored state; a positive
            // playTime starts the pause panel's countdown and lets the hero move again.
            if (tParam.playTime > 0)
            {
                PlayerUIManager.UIManager.Instance.GetPanel<BattlePauseStatePanel>(UIPrefabManager.UIDefine["BattlePauseStatePanel"], true).DelayContinueGame(tParam.playTime);

                if (BvEventProcess.Instance.CurActiveHero != null)
                {
                    BvEventProcess.Instance.CurActiveHero.SetState((int)DataDefine.EACTORDATA.STATE_MOVE, true);
                }
                Debug.Log("开始倒计时");
            }
        }
        else if (gameState == OBGameState.Pause)
        {
            // Pause shows the pause panel and blocks the active hero's movement until a later
            // Continue.
            PlayerUIManager.UIManager.Instance.GetPanel<BattlePauseStatePanel>(UIPrefabManager.UIDefine["BattlePauseStatePanel"], true).Show();
            if (BvEventProcess.Instance.CurActiveHero != null)
            {
                BvEventProcess.Instance.CurActiveHero.SetState((int)DataDefine.EACTORDATA.STATE_MOVE, false);
            }
            Debug.Log("暂停");
        }
    }
}
