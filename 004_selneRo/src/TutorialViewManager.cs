/*
 * Sets up the battle HUD for a tutorial scene. Awake loads the joystick, skill, tips and notice
 * prefabs under this object and attaches the teaching panel. Start wires events, starts a
 * coroutine that slides the home button in or out with the active hero's visibility, and
 * initialises touch input after a one-second delay. While the main hero is dead, drags pan the
 * camera root sideways. OnDestroy removes the listeners, disposes the shared battle helpers and
 * clears cached references.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using selneRo.Project.Assets.Scripts.LevelScript;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using cybeZo;

public class TutorialViewManager : MonoBehaviour
{
  
    public UILabel battleGold;
    /// <summary>
    /// Set by the first instance to wake. Later instances do not replace it.
    /// </summary>
    public static TutorialViewManager Instance { get; private set; }
    /// <summary>
    /// Cached by SetActiveUIParticleCamera after the first search that finds a camera.
    /// </summary>
    static Camera mCachedUIParticleCamera;
    private TweenPosition homeButtonTwnPos;
    private float timeCount;
    /// <summary>
    /// Set by _OnActorDead and cleared by _OnActorRespawn. While true, drags pan the camera.
    /// </summary>
    private bool m_ActorDead;
    private Transform m_CameraRoot;
    private selneRo.Project.Assets.Scripts.Utility.BindController m_BindController;
    /// <summary>
    /// Working copy of the camera root position, reused on each drag.
    /// </summary>
    private Vector3 m_position = Vector3.zero;
    /// <summary>
    /// The data component's values are copied before anything else reads battleGold.
    /// </summary>
    void Awake()
    {
        Debug.Log("TutorialViewManager Awake");
        XDataTutorialViewManager dataComponent = GetComponent<XDataTutorialViewManager>();
        if (dataComponent != null)
        {
            this.enabled = dataComponent.enabled;
            battleGold = dataComponent.battleGold;
        }
        
         if (Instance == null)
        {
            Instance = this;
        }

        InitComponent();
        // The teaching panel is attached only when both the anchor and the loaded prefab exist.
        var CameraEnd = GameObject.Find("UI Root (2D)/CameraEnd/Anchor");
        var plotPanel = cybeZo.FS.LoadUI(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["TeachPanelPrefab"], typeof(UnityEngine.GameObject)) as UnityEngine.GameObject;
        if (CameraEnd != null && plotPanel != null)
            cybeZo.Helper.xGameObjectUtility.xGameAddChild(CameraEnd, plotPanel);
    }

    void Start()
    {
        // The event processor is initialised before the coroutines below read CurActiveHero.
        BvEventProcess.Instance.Init();
        TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.LevelEventManager>.GetInstance().AddEventListener(selneRo.Project.Assets.Scripts.LevelScript.LevelUtility.LevelEventDefine.BATTLE_END, _OnBattleEnd);
        // Requires an object tagged CameraRoot in the scene.
        m_CameraRoot = GameObject.FindGameObjectWithTag("CameraRoot").transform;
        Transform homeButtonRoot = this.transform.Find("BackHomeButton/BackHomeButtonRoot");
        if (homeButtonRoot != null)
        {
            homeButtonTwnPos = homeButtonRoot.GetComponent<TweenPosition>();
        }
        StartCoroutine(ListenHomeButtonCondition());
        selneRo.Project.UIScript.UIEventManager.Instance.AddEventListener(selneRo.Project.UIScript.UIEventDefine.ButtonEvent.ClickBattleShopButton, OnClickShopButton);
        // Touch setup waits one second, so On_Drag is subscribed only after that delay.
        StartCoroutine(DelayInitTouch(1f));
    }

    void Update()
    {
        // Passes the current time into UIEventManager each frame.
        selneRo.Project.UIScript.UIEventManager.Instance.Update(Time.time);
    }


    void InitComponent()
    {
        string[] uiArray = {
                               "Joysticks", "Skill", "TipsInfo", "BattleNoticePanel"
                           };

        for (int i = 0; i < uiArray.Length; i++)
        {
            // Each loaded prefab becomes a child named after its array entry. Missing prefabs are
            // skipped.
            string uiPath = "UIPrefab/BattleView0613/" + uiArray[i];

            GameObject uiPrefab = FS.LoadUI(uiPath, typeof(GameObject)) as GameObject;
            if (uiPrefab != null)
            {
                GameObject ui = NGUITools.AddChild(this.gameObject, uiPrefab);
                if (ui != null)
                {
                    ui.name = uiArray[i];
                }
            }
        }
    }
    void InitEasyTouch()
    {
        if (EasyJoystickNGUI.Instance("0") != null)
        {
            EasyJoystickNGUI.Instance("0").isActivated = true;
        }
        if (EasyJoystickNGUI.Instance("1") != null)
        {
            EasyJoystickNGUI.Instance("1").isActivated = true;
        }
        if (EasyTouch.instance != null)
        {
            EasyTouch.instance.easyTouchCamera = Camera.main;
            // In SEVERAL_BID mode, touch picking is limited to the enemy team's walk, building,
            // soldier and hero layers, plus Solider_3 and Ground. pickableLayers is cleared first
            // so that only these bits remain.
            if (TSingleton<selneRo.Project.Assets.Scripts.DataManager.Combat.CombatDataRemoteManager>.GetInstance().comBatModel == selneRo.Project.Assets.Scripts.DataManager.Combat.CombatModel.SEVERAL_BID)
            {
                EasyTouch.instance.pickableLayers = 0;
                EasyTouch.instance.pickableLayers |= 1 << LayerMask.NameToLayer("Walk_" + TSingleton<LevelInfoManager>.GetInstance().EnmyTeamID);
                EasyTouch.instance.pickableLayers |= 1 << LayerMask.NameToLayer("Building_" + TSingleton<LevelInfoManager>.GetInstance().EnmyTeamID);
                EasyTouch.instance.pickableLayers |= 1 << LayerMask.NameToLayer("Solider_" + TSingleton<LevelInfoManager>.GetInstance().EnmyTeamID);
                EasyTouch.instance.pickableLayers |= 1 << LayerMask.NameToLayer("Hero_" + TSingleton<LevelInfoManager>.GetInstance().EnmyTeamID);
                EasyTouch.instance.pickableLayers |= 1 << LayerMask.NameToLayer("Solider_3");
                EasyTouch.instance.pickableLayers |= 1 << LayerMask.NameToLayer("Ground");
            }
           
        }
        EasyTouch.On_Drag += On_Drag;
    }

    void OnDestroy()
    {
        Debug.Log("TutorialViewManager OnDestroy");
        selneRo.Project.UIScript.UIEventManager.Instance.RemoveEventListener(selneRo.Project.UIScript.UIEventDefine.ButtonEvent.ClickBattleShopButton, OnClickShopButton);
        // Disposes the shared skill and event helpers created for this battle view.
        SkillButtonPressEffect.Instance.Dispose();
        BvEventProcess.Instance.Dispose();
        mCachedUIParticleCamera = null;
        EasyTouch.On_Drag -= On_Drag;
        m_CameraRoot = null;
        m_BindController = null;
        AbMgr.AbResMgr.Instance().ClearResLoadTask(true);
    }
       
    IEnumerator DelayInitTouch(float fTime)
    {
        yield return new WaitForSeconds(fTime);
        InitEasyTouch();   
    }

  
    /// <summary>
    /// The shop opens only when the active hero reports the CanUseEquipFromBattle appearance state.
    /// </summary>
    void OnClickShopButton(object param)
    {
        if (BvEventProcess.Instance.CurActiveHero == null)
        {
            return;
        }
        bool bCanOpenShop = false;
        BvEventProcess.Instance.CurActiveHero.GetState(selneRo.Project.Assets.Scripts.GameLogic.AppearanceStateManager.AppearanceStateMask.AppearanceMask_CanUseEquipFromBattle, ref bCanOpenShop);
        if (bCanOpenShop)
        {
            selneRo.Project.UIScript.BattleShopPanel battleShopPanel = PlayerUIManager.UIManager.Instance.GetPanel<selneRo.Project.UIScript.BattleShopPanel>(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine[selneRo.Project.UIScript.BattleShopPanel.ControlID], true);
            battleShopPanel.Show();
        }
    }

    IEnumerator ListenHomeButtonCondition()
    {
        // Bit 0 of the hero's VisibleMask decides where the home button sits.
        int iMask = 1;
        while (true)
        {
            // Polls every 0.2 seconds for the life of this object.
            yield return new WaitForSeconds(0.2f);
            if (BvEventProcess.Instance.CurActiveHero != null && homeButtonTwnPos != null)
            {
                if ((BvEventProcess.Instance.CurActiveHero.VisibleMask & iMask) != 0)
                {
                    // Tweens start only from a resting end, near 0 or near 1, so a tween is not
                    // restarted mid-way. For example, VisibleMask 5 has bit 0 set, so a button at
                    // rest plays forward.
                    if (homeButtonTwnPos.tweenFactor < 0.01)
                    {
                        homeButtonTwnPos.PlayForward();
                    }
                }
                else if (homeButtonTwnPos.tweenFactor > 0.99)
                {
                    homeButtonTwnPos.PlayReverse();
                }
            }
        }
    }

    
    public static void SetActiveUIParticleCamera(bool active)
    {
        // When nothing is cached, every camera in Camera.allCameras is scanned, and the last one
        // on the UI_Particle layer wins. If none matches, the search repeats on the next call.
        if (null == mCachedUIParticleCamera)
        {
            foreach (Camera camera in Camera.allCameras)
            {
                if (camera.gameObject.layer == LayerMask.NameToLayer("UI_Particle"))
                {
                    mCachedUIParticleCamera = camera;
                }
            }
        }   
        if (mCachedUIParticleCamera != null)
        {
            mCachedUIParticleCamera.gameObject.SetActive(active);
        }
    }

    void _OnActorDead(object sender, System.EventArgs e)
    {
        selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactor dynamicChar = sender as selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactor;
        if (null == dynamicChar)
        {
            return;
        }
        // Only the main hero's death changes input and camera handling.
        if (dynamicChar.InstanceID == TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().GetMainHeroID())
        {
            m_ActorDead = true;
            if (m_CameraRoot != null && m_BindController == null)
            {
                m_BindController = m_CameraRoot.GetComponent<selneRo.Project.Assets.Scripts.Utility.BindController>();
            }
            // The bind controller is disabled only once the battle has started.
            if (TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().m_BattleStarted.Value)
            {
                m_BindController.enabled = false;
            }
            // Disables joystick "0" while the main hero is dead.
            EasyJoystickNGUI.Instance("0").enabled = false;
        }
    }

    void _OnActorRespawn(object sender, System.EventArgs e)
    {
        selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactor dynamicChar = sender as selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactor;
        if (null == dynamicChar)
        {
            return;
        }
        if (dynamicChar.InstanceID == TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().GetMainHeroID())
        {
            m_ActorDead = false;
            selneRo.Project.UIScript.BattleShopPanel battleShopPanel = PlayerUIManager.UIManager.Instance.GetPanelWithType<selneRo.Project.UIScript.BattleShopPanel>();
            // Joystick "0" returns only if the battle shop is not showing.
            if (battleShopPanel == null || !battleShopPanel.IsShow)
            {
                EasyJoystickNGUI.Instance("0").enabled = true;
            }
            if (m_CameraRoot != null && m_BindController == null)
            {
                m_BindController = m_CameraRoot.GetComponent<selneRo.Project.Assets.Scripts.Utility.BindController>();
            }
            m_BindController.enabled = true;
        }
    }

   

    void On_Drag(Gesture gesture)
    {
        if (m_ActorDead)
        {
            m_position = m_CameraRoot.position;
            // Pans 0.1 world units per pixel of horizontal drag, flipped for any team other than
            // 1. For example, team 1 at x = 40 dragging 80 pixels gives 48, which is clamped to
            // 45.
            if (cybeZo.TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().PlayerTeamID == 1)
            {
                m_position.x += gesture.deltaPosition.x * 0.1f;
            }
            else
            {
                m_position.x -= gesture.deltaPosition.x * 0.1f;
            }
            if (m_position.x > 45f)
            {
                m_position.x = 45f;
            }
            if (m_position.x < -45f)
            {
                m_position.x = -45f;
            }
            // z is pinned to -0.5 and y is kept, so only x follows the drag.
            m_position.z = -0.5f;
            m_CameraRoot.position = m_position;
        }
    }

    private void _OnBattleEnd(object sender, System.EventArgs e)
    {
        // Both joysticks stop taking input when the battle ends.
        EasyJoystickNGUI.Instance("0").enabled = false;
        EasyJoystickNGUI.Instance("1").enabled = false;
    }
}
