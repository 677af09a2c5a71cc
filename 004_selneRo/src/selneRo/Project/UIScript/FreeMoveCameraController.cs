/*
 * Runs the battle camera rig. It follows the hero through a BindController, lets touch drags pan
 * the camera root, lets the camera coast after release, glides it back once it comes near the
 * bound target, and locks it again on respawn, a double tap or an attack press. Start subscribes
 * to the battle-started flag, and the first true value runs Init. Init caches the rig parts,
 * joysticks and cameras and subscribes gestures and level/UI events; until then the mInit checks
 * make most handlers return early. Every state switch goes through ChangeCameraState, which
 * toggles the BindController and takes a release-speed snapshot that Update then decays each
 * frame. All motion ends in MoveCamera, which clamps the position to a map boundary and recenters
 * the fog or scene. DefaultSettingDefine.SkillOpType selects between a classic pixel-scaled drag
 * and a fixed-speed drag with its own inertia, while observer mode hands per-frame work to
 * ObserverController.
 */
#region using

using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PlayerUIManager;
using evvaRa.Charactor;
using selneRo.Generic.Assets.Scripts.GameLogic.Buff.Action;
using selneRo.GameLogic.ConcreteController.CameraController;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.Actor;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.ActionFSM;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.Utility;
using galvaTra.Charactor;
using cybeZo;

#endregion

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// Attach this component to the rig. Start publishes it through the static Instance, and Awake
    /// may override its tuning from a sibling XData component.
    /// </summary>
    public class FreeMoveCameraController : MonoBehaviour
    {
        /// <summary>
        /// Backing flag for LockCamera. In this class only TryOnLockCamera sets it, and only ever
        /// to true; anything else changes it through the public setter.
        /// </summary>
        private bool m_bLockCamera = true;
        public bool LockCamera
        {
            get { return m_bLockCamera; }
            set { m_bLockCamera = value; }
        }

        #region start

        /// <summary>
        /// Scratch position that MoveCamera computes and clamps before the SkillOpType &gt;= 2
        /// visibility test decides whether the root actually takes it.
        /// </summary>
        private Vector3 mTempPosition = Vector3.zero;

        /// <summary>
        /// Camera modes driven by ChangeCameraState. None is entered when the battle stops, and
        /// CheckCanChange lets RespawnLock leave only to LockToTarget or None.
        /// </summary>
        public enum CameraState
        {
            None,
            LockToTarget,
            Dragged,
            Free,
            AttachingToTarget,
            RespawnLock,
        }

        /// <summary>
        /// Start assigns it, so it points at the most recently started controller.
        /// </summary>
        public static FreeMoveCameraController Instance;

        /// <summary>
        /// False until Init has run, and most handlers bail out while it is false. It is also
        /// flipped at runtime: with SkillOpType 3, MoveCamera clears it when a move would push the
        /// hero out of frame, and On_DragStart sets it back to true whenever SkillOpType &gt;= 1.
        /// </summary>
        private bool mInit = false;
        private Transform mCameraRoot;
        private Animation mCameraRootAnim;
        private Animation mCameraAnim;
        private BindController mBindController;
        /// <summary>
        /// Joysticks looked up by the names "0" and "1". Outside observer mode, CheckDragValidity
        /// and CheckDoubleTapValidity reject input while either is null.
        /// </summary>
        private EasyJoystickNGUI mCachedJoystick_0, mCachedJoystick_1;
        private BattleShopPanel mShopPanel;

        /// <summary>
        /// The rig starts out following the hero.
        /// </summary>
        private CameraState mCurCameraState = CameraState.LockToTarget;
        /// <summary>
        /// Finger that began a classic drag, or -1 when none is tracked. On_DragEnd moves to Free
        /// only when the lifted finger matches.
        /// </summary>
        private int mDraggedFingerIndex = -1;
        /// <summary>
        /// Only the Vector2 overload of Drag_Move_Camera checks this. _OnSetFocusToActorDone clears
        /// it under SkillOpType 0, and both On_DragStart and Init set it back to true.
        /// </summary>
        private bool canMoveCamera = true;

        /// <summary>
        /// Classic-drag velocity in world units per second, recorded each drag frame as the move
        /// divided by deltaTime. Entering Free copies it into mReleaseSpeed and stamps mReleaseTime
        /// for the coasting decay in Update.
        /// </summary>
        private Vector3 mCurMoveSpeed = Vector3.zero;
        private Vector3 mReleaseSpeed = Vector3.zero;
        private float mReleaseTime;
        /// <summary>
        /// Turns pixel deltas into world units. At the default, a 30-pixel frame delta moves the
        /// rig 0.6 units.
        /// </summary>
        public float dragStrength = 0.02f;
        /// <summary>
        /// Per-frame pixel delta under which CheckDragValidity ignores a drag. For example, a delta
        /// of (1,1) has magnitude 1.41 and is rejected.
        /// </summary>
        public float dragDeadRange = 2f;
        /// <summary>
        /// Linear decay, in units per second, applied to the classic release speed in Free. With a
        /// release of 20 u/s, the speed is 20 - 500 × t, which falls under 0.5 after about 0.039 s,
        /// so at this default the coasting is brief.
        /// </summary>
        public float reverseForce = 500f;
        /// <summary>
        /// While in Free with a living hero, the rig switches to AttachingToTarget as soon as it is
        /// within this distance of BindRoot.
        /// </summary>
        public float attachRadius = 5f;
        /// <summary>
        /// Glide speed toward BindRoot in AttachingToTarget. Once the rig is within
        /// mAttachEndDistance, it is treated as arrived and LockToTarget takes over.
        /// </summary>
        public float attachSpeed = 5f;
        private float mAttachEndDistance = 0.1f;
        /// <summary>
        /// Loaded in Start except on the FIRE and ICE levels, read pixel by pixel in CheckVisible,
        /// and unloaded in OnDestroy.
        /// </summary>
        private Texture2D HeightMap = null;
        /// <summary>
        /// Reused buffer for the ally searches in Update, so the per-frame scan does not allocate a
        /// new list.
        /// </summary>
        private List<DynamicCharactor> m_listTmp = new List<DynamicCharactor>();
        private static float s_fScreenEdge = 2f;

        /// <summary>
        /// Maximum distance from the camera root at which an allied actor can become the transmit
        /// candidate.
        /// </summary>
        public float lockTransDist = 6f;
        /// <summary>
        /// The root's world x and z, packed as a Vector2 for FogMesh or SceneMgr centering.
        /// </summary>
        private Vector2 m_cameraPos = Vector2.zero;
        /// <summary>
        /// Time of the last transmit scan. When the rig has not been dragged for more than 10 s,
        /// Update clears the hero's CurrentTransmits.
        /// </summary>
        private float m_lastTransimtTime;
        /// <summary>
        /// Buff data IDs, any one of which on the active hero enables the allied-hero stage of the
        /// transmit search in Update.
        /// </summary>
        private List<int> m_couldtranEffect = new List<int> { 1511, 1512, 1513, 1514 };
        /// <summary>
        /// Set only in observer mode. While it is non-null, lock requests are ignored and drags set
        /// its FreeCamera flag instead of changing the camera state.
        /// </summary>
        private ObserverController m_observerCtrl;

        public ObserverController GetOBServerCtrl()
        {
            return m_observerCtrl;
        }

        /// <summary>
        /// Only wires things up here. The heavy setup waits for the battle-started flag, because
        /// Init needs the camera root, joysticks and panels.
        /// </summary>
        private void Start()
        {
            LevelInfoManager.GetInstance().m_BattleStarted.AddListener(OnBattleStateChange);

            // FIRE and ICE skip the height map because MoveCamera and IsCameraReachMapEdge use a
            // fixed box on those levels instead of CheckVisible.
            if (Application.loadedLevelName == "FIRE"
                || Application.loadedLevelName == "ICE")
            {
            }
            else
            {
                HeightMap = Resources.Load("SceneData/SavedScreen") as Texture2D;
            }

            if (LevelInfoManager.GetInstance().m_bObserverMode)
            {
                m_observerCtrl = ObserverController.GetInstance();
            }

            Instance = this;
        }

        /// <summary>
        /// cur is the new flag value. The first true runs Init once; false drops to None, which
        /// CheckCanChange allows even out of RespawnLock.
        /// </summary>
        private void OnBattleStateChange(bool cur, bool last)
        {
            if (cur)
            {
                if (!mInit)
                {
                    Init();
                }
            }
            else
            {
                ChangeCameraState(CameraState.None);
            }
        }

        /// <summary>
        /// Turns a screen-space drag vector 32.5 degrees about the vertical axis before it is used
        /// as a world move.
        /// </summary>
        private readonly Quaternion dragRotate = Quaternion.Euler(0, 32.5f, 0);

        private void Init()
        {
            // The touch handlers are subscribed only on the first battle start. OnDestroy removes
            // them.
            EasyTouch.On_SwipeStart += On_DragStart;
            EasyTouch.On_Swipe += On_Drag;
            EasyTouch.On_SwipeEnd += On_DragEnd;
            EasyTouch.On_DoubleTap += On_DoubleTap;

            // If no object carries the CameraRoot tag, mCameraRoot stays null, and MoveCamera and
            // Drag_Move_Camera then do nothing.
            GameObject cameraRootObj = GameObject.FindGameObjectWithTag("CameraRoot");
            if (cameraRootObj)
            {
                mCameraRoot = cameraRootObj.transform;
            }
            if (mCameraRoot)
            {
                mCameraRootAnim = mCameraRoot.animation;
                mBindController = mCameraRoot.GetComponent<BindController>();
            }

            // Keeps the Animation of the first active MainCamera. IsPlayingCameraAnim reports
            // false unless both this and the root animation were found.
            GameObject[] cameras = GameObject.FindGameObjectsWithTag("MainCamera");
            if (null != cameras)
            {
                for (int i = 0; i < cameras.Length; i++)
                {
                    if (cameras[i].activeSelf)
                    {
                        mCameraAnim = cameras[i].animation;
                        break;
                    }
                }
            }

            mCachedJoystick_0 = EasyJoystickNGUI.Instance("0");
            mCachedJoystick_1 = EasyJoystickNGUI.Instance("1");
            mShopPanel = UIManager.Instance.GetPanelWithType<BattleShopPanel>();

            InitEvent();

            // The observer controller receives the same BindController this class toggles.
            if (m_observerCtrl != null)
            {
                m_observerCtrl.Init(mBindController);
            }

            // gameCamera feeds GetLocalPosition, so it must be set before any BinderIsInCam call
            // in Update or MoveCamera.
            if (gameCamera == null)
            {
                gameCamera = Camera.main;
            }

            if (uiCamera == null)
            {
                uiCamera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("NGUI"));
            }

            // Puts the terrain on the Terrain layer so the masked raycast in GetCurPointTerrainPos
            // can hit it.
            GameObject terrainObj = GameObject.Find("Terrain");
            if (null != terrainObj)
            {
                terrainObj.layer = LayerMask.NameToLayer("Terrain");
            }

            mInit = true;
            // Also resets canMoveCamera, in case a focus event cleared it before Init.
            canMoveCamera = true;
        }

        #endregion

        #region Events

        /// <summary>
        /// Called once from Init. RemoveEvent, called from OnDestroy, undoes exactly these three
        /// subscriptions.
        /// </summary>
        private void InitEvent()
        {
            UIEventManager.Instance.AddEventListener(UIEventDefine.ButtonEvent.ClickNormalAttackButton,
                OnClickAttackButton);
            LevelEventManager.GetInstance()
                .AddEventListener(LevelEventDefine.ActorRespawn, _OnActorRespawn);
            LevelEventManager.GetInstance()
                .AddEventListener(LevelEventDefine.SetFocusToActorDone, _OnSetFocusToActorDone);
        }


        private void RemoveEvent()
        {
            UIEventManager.Instance.RemoveEventListener(UIEventDefine.ButtonEvent.ClickNormalAttackButton,
                OnClickAttackButton);
            LevelEventManager.GetInstance()
                .RemoveEventListener(LevelEventDefine.ActorRespawn, _OnActorRespawn);
            LevelEventManager.GetInstance()
                .RemoveEventListener(LevelEventDefine.SetFocusToActorDone, _OnSetFocusToActorDone);
        }

        /// <summary>
        /// Runs whether or not Init ever ran. Removing a delegate that was never added to a C#
        /// event does nothing, so these removals are harmless before a battle starts.
        /// </summary>
        private void OnDestroy()
        {
            EasyTouch.On_SwipeStart -= On_DragStart;
            EasyTouch.On_Swipe -= On_Drag;
            EasyTouch.On_SwipeEnd -= On_DragEnd;
            EasyTouch.On_DoubleTap -= On_DoubleTap;
            RemoveEvent();

            LevelInfoManager.GetInstance().m_BattleStarted.RemoveListener(OnBattleStateChange);
            if (m_observerCtrl != null)
            {
                m_observerCtrl.Dispose();
                m_observerCtrl = null;
            }

            #region 释放资源

            // The texture came from Resources.Load, so it is released with Resources.UnloadAsset.
            if (HeightMap)
            {
                Resources.UnloadAsset(HeightMap);
                HeightMap = null;
            }

            #endregion
        }

        #endregion

        #region public funcs

        /// <summary>
        /// dir is scaled by the CheckPosition ellipse axes for the map mode: 50 by 14 on
        /// Map6v6normal, otherwise 85 by 75. For example, dir (1,0,-1) on Map6v6normal gives (50,
        /// y, -14).
        /// </summary>
        public void SetCamera(Vector3 dir)
        {
            Vector3 targetCameraPosition;
            if (CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.Map6v6normal)
            {
                targetCameraPosition = new Vector3(dir.x * 50, mCameraRoot.position.y, dir.z * 14);
            }
            else
            {
                targetCameraPosition = new Vector3(dir.x * 85, mCameraRoot.position.y,
                                                   dir.z * 75);
            }
            SetCameraPosition(targetCameraPosition);
        }

        /// <summary>
        /// Ignored before Init. SetCameraPos may leave the root unmoved under its mode conditions,
        /// but the follow is still released: observer mode flags FreeCamera, and otherwise the
        /// switch to Dragged disables the BindController.
        /// </summary>
        public void SetCameraPosition(Vector3 vPos)
        {
            if (!mInit)
            {
                return;
            }

            SetCameraPos(vPos);
            if (m_observerCtrl != null)
            {
                m_observerCtrl.FreeCamera = true;
            }
            else
            {
                ChangeCameraState(CameraState.Dragged);
            }
        }

        /// <summary>
        /// Acts only while an active hero exists and is dead. It places the root exactly at pos
        /// with no boundary clamp, recenters the fog and releases the follow.
        /// </summary>
        public void OnPress(Vector3 pos)
        {
            if (!mInit)
            {
                return;
            }      
            if(BvEventProcess.Instance.CurActiveHero == null || BvEventProcess.Instance.CurActiveHero.Alive.Value)
            {
                return;
            }         
            mCameraRoot.position = pos;
            m_cameraPos.x = mCameraRoot.position.x;
            m_cameraPos.y = mCameraRoot.position.z;
            FogMesh.Instance.SetCenterPos(m_cameraPos);
                       
            ChangeCameraState(CameraState.Dragged);
        }

        #region Touch Event Callback

        /// <summary>
        /// Entry point for swipe frames. It splits into the SkillOpType &gt;= 1 scheme or the
        /// classic drag on FIRE, ICE or observer mode; other combinations fall through without
        /// moving.
        /// </summary>
        private void On_Drag(Gesture gesture)
        {
            if (!mInit)
            {
                return;
            }

            // An open battle shop turns the swipe into an immediate drag end.
            if (BattleViewManager.BattleShopOpen == true)
            {
                On_DragEnd(gesture);
                return;
            }

            if (!LevelInfoManager.GetInstance().m_bObserverMode) //太蛋疼
            {
                //不接收非右面的点击
                if (!IsPosInRightArea(gesture.startPosition))
                {
                    return;
                }
            }

            // Drags are ignored while the hero is dead here, although OnPress handles that case.
            if (BvEventProcess.Instance.CurActiveHero != null && !BvEventProcess.Instance.CurActiveHero.Alive.Value)
            {
                return;
            }
            // Tells Update not to auto-relock while a finger is down. On_DragEnd clears it.
            mDargingState = true;
            if (DefaultSettingDefine.SkillOpType >= 1)
            {
                // Dragging while auto-locked breaks the lock back to Normal and sets CancelDrag,
                // so Update's post-inertia relock does not fire for this drag.
                if (mplayerstate == PlayerState.LockLink)
                {
                    TryOnLockCamera(PlayerState.Normal);
                    CancelDrag = true;
                }
                else
                {
                    if (mplayerstate == PlayerState.Normal)
                    {
                        // Marks that the player is panning, which turns on the per-frame hero
                        // visibility tracking in Update.
                        mplayerstate = PlayerState.InScreenDis;
                    }
                    OnDragOPCamera(gesture);
                }

            }
            else if (Application.loadedLevelName == "FIRE"
                    || Application.loadedLevelName == "ICE"
                    || LevelInfoManager.GetInstance().m_bObserverMode)
            {
                if (!CheckDragValidity(gesture))
                {
                    return;
                }               
                //观察者模式的直接 这么写
                if (LevelInfoManager.GetInstance().m_bObserverMode && m_observerCtrl != null)
                {
                    Drag_Move_Camera(gesture, true);
                    m_observerCtrl.FreeCamera = true;
                }
                else
                {
                    OnDragCamera(gesture);
                    // Remembered so that lifting this same finger ends the drag and starts
                    // coasting.
                    mDraggedFingerIndex = gesture.fingerIndex;
                }
            }
        }

        /// <summary>
        /// With SkillOpType &gt;= 1, this stamps the release time and forces mInit back to true,
        /// undoing a clear made by MoveCamera under SkillOpType 3.
        /// </summary>
        private void On_DragStart(Gesture gesture)
        {
            if (DefaultSettingDefine.SkillOpType >= 1)
            {
                mReleaseTime = Time.time;
                mInit = true;
            }
            canMoveCamera = true;
        }

        /// <summary>
        /// A classic drag ends only for its tracked finger, entering Free so Update can coast.
        /// </summary>
        private void On_DragEnd(Gesture gesture)
        {
            if (!mInit)
            {
                return;
            }

            if (mDraggedFingerIndex >= 0 && gesture.fingerIndex == mDraggedFingerIndex)
            {
                OnDragCameraEnd();
            }
            if (DefaultSettingDefine.SkillOpType >= 1)
            {
                // Lifting in the right area clears CancelDrag, so Update may relock once the
                // inertia has run out.
                if (IsPosInRightArea(gesture.position))
                {
                    CancelDrag = false;
                }
            }
            mDargingState = false;
        }
        /// <summary>
        /// 双击锁定摄像机
        /// </summary>
        /// <param name="gesture"></param>
        private void On_DoubleTap(Gesture gesture)
        {
            // Taps with actionTime under 0.04 s are rejected before any other check.
            if (gesture.actionTime < 0.04f)
                return;
            if (BattleViewManager.BattleShopOpen == true)
                return;
            if (!CheckDoubleTapValidity(gesture))
                return;
            if (LevelInfoManager.GetInstance().m_bObserverMode)
                return;
            if (DefaultSettingDefine.SkillOpType >= 1)
            {
                // After the GUI-to-screen flip in IsInRect, this rect becomes x 0 to W/2 and y 0
                // to H/2. On a 1920×1080 screen, that means x 0–960 and y 0–540.
                if (!IsInRect(new Rect(Screen.width * 0f, Screen.height / 2f, Screen.width / 2f, Screen.height / 2f)
                    , gesture.position, true))
                {
                    return;
                }
                // SuperDis makes TryOnLockCamera lock, Reset the BindController and return
                // mplayerstate to Normal.
                TryOnLockCamera(PlayerState.SuperDis);
            }
            else
            {
                OnLockCamera();
            }
        }
        /// <summary>
        /// 点击右侧区域使角色移动到点击位置
        /// </summary>
        /// <param name="gesture"></param>
        private void On_SimpleTap(Gesture gesture)
        {
            if (!IsPosInRightArea(gesture.position))
            {
                return;
            }

            if(DefaultSettingDefine.SkillOpType >= 1)
            {
                ChangeActionArgs eargs = TEventArgs<ChangeActionArgs>.AutoCreate();
                eargs.vDesPos = GetCurPointTerrainPos(gesture.position);
                eargs.actionStatus = 0;
                eargs.operationt_changesource = OperationTypeSource.FreeScreenClick;

                LevelEventManager.GetInstance().RaiseEvent(LevelEventDefine.ChangeAction, BvEventProcess.Instance.CurActiveHero, eargs);
            }

            
            //一旦有点击就清零惯性拖拽
            if (mCurOPCamMoveSpeed.magnitude > float.Epsilon)
            {
                mCurOPCamMoveSpeed = Vector3.zero;
            }
        }
        private void On_LongTap(Gesture gesture)
        {
        }

        #endregion

        #endregion

        #region Camera Operations

        /// <summary>
        /// Registered in InitEvent. The press is ignored before the battle or during camera
        /// animations, and it only starts following under the classic SkillOpType 0.
        /// </summary>
        private void OnClickAttackButton(object param)
        {
            if (!LevelInfoManager.GetInstance().m_BattleStarted.Value)
            {
                return;
            }

            //摄像机动画播放中不能操作摇杆
            if (IsPlayingCameraAnim())
            {
                return;
            }
            
            //攻击按钮点击直接开始自动追随摄像机
            if (DefaultSettingDefine.SkillOpType == 0)
            {
                OnLockCamera();
            }
        }

        #region Check

        /// <summary>
        /// 检测是否推拽有效
        /// </summary>
        /// <returns></returns>
        private bool CheckDragValidity(Gesture gesture)
        {
            if (!LevelInfoManager.GetInstance().m_bObserverMode)
            {
                // In 3v3Pro any existing hero passes this check. Elsewhere, outside observer mode,
                // the hero must exist and be dead.
                if (Application.loadedLevelName == "3v3Pro")
                {
                    if(BvEventProcess.Instance.CurActiveHero == null)
                    {
                        return false;
                    }
                }
                else if(BvEventProcess.Instance.CurActiveHero == null || BvEventProcess.Instance.CurActiveHero.Alive.Value)
                {
                    return false;
                }
            }

            //摄像机动画播放中不能操作摇杆
            if (!LevelInfoManager.GetInstance().m_bObserverMode && IsPlayingCameraAnim())
            {
                return false;
            }

            if (!LevelInfoManager.GetInstance().m_BattleStarted.Value)
            {
                return false;
            }


            // A null gesture skips both the dead-range check and the corner check.
            if (gesture != null && gesture.deltaPosition.magnitude < dragDeadRange)
            {
                return false;
            }

            if (!LevelInfoManager.GetInstance().m_bObserverMode)
            {
                if (null == mCachedJoystick_0 || null == mCachedJoystick_1)
                {
                    return false;
                }
            }
            //商店界面打开状况
            if (mShopPanel != null && mShopPanel.IsShow)
            {
                return false;
            }

            // 如果角色死亡调试页面按屏幕移动摄像机
            // 那么为了便于移动不需要屏蔽移动摄像机操作
            if (BvEventProcess.Instance.CurActiveHero != null && !BvEventProcess.Instance.CurActiveHero.Alive.Value)
            {
                return true;
            }

            //屏蔽右摇杆推拽
            if (mCachedJoystick_1 != null && mCachedJoystick_1.enabled)
            {
                return false;
            }

            if (!LevelInfoManager.GetInstance().m_bObserverMode)
            {
                // Rejects swipes that start with x above 0.66W and y below H/3, which on 1920×1080
                // means x > 1267 and y < 360.
                if (gesture != null && gesture.startPosition.y < Screen.height / 3f &&
                    gesture.startPosition.x > Screen.width * 0.66f)
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
            // Rejects the finger currently driving joystick 0.
            if (gesture != null && mCachedJoystick_0.joystickIndex == gesture.fingerIndex)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// 检测双击是否有效
        /// </summary>
        /// <returns></returns>
        private bool CheckDoubleTapValidity(Gesture gesture)
        {
            //摄像机动画播放中不能操作摇杆
            if (IsPlayingCameraAnim())
            {
                return false;
            }

            if (!LevelInfoManager.GetInstance().m_BattleStarted.Value)
            {
                return false;
            }


            if (!LevelInfoManager.GetInstance().m_bObserverMode)
            {
                if (null == mCachedJoystick_0 || null == mCachedJoystick_1)
                {
                    return false;
                }
            }
            //商店界面打开状况
            if (mShopPanel != null && mShopPanel.IsShow)
            {
                return false;
            }


            if (!LevelInfoManager.GetInstance().m_bObserverMode
                && gesture.startPosition.y < Screen.height / 3f
                && gesture.startPosition.x > Screen.width * 0.66f)
            {
                return false;
            }
            return true;
        }

        #endregion

        /// <summary>
        /// The root animation blocks input in every mode, while the camera animation only blocks it
        /// outside observer mode.
        /// </summary>
        private bool IsPlayingCameraAnim()
        {
            if (mCameraRootAnim && mCameraAnim)
            {
                if (mCameraRootAnim.isPlaying
                    || (!LevelInfoManager.GetInstance().m_bObserverMode && mCameraAnim.isPlaying))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// ChangeCameraState can refuse the switch, for example during RespawnLock, so the state is
        /// checked again before moving.
        /// </summary>
        private void OnDragCamera(Gesture gesture)
        {
            ChangeCameraState(CameraState.Dragged);
            if (mCurCameraState == CameraState.Dragged)
            {
                Drag_Move_Camera(gesture);
            }
        }

        /// <summary>
        /// 屏幕区域拖拽，轻量
        /// </summary>
        /// <param name="gesture"></param>
        private void OnDragOPCamera(Gesture gesture)
        {
            ChangeCameraState(CameraState.Dragged);
            if (mCurCameraState == CameraState.Dragged)
            {
                if(Application.loadedLevelName == "SkillTest"
                    || Application.loadedLevelName == "FIRE"
                    || Application.loadedLevelName == "ICE")
                {
                    Drag_Move_Camera(gesture);
                }
                else if (Application.loadedLevelName.Contains("3v3"))
                {
                    Drag_Move_Camera(gesture);
                }
                else if (Application.loadedLevelName.Contains("5v5"))
                {
                    Drag_Move_Camera(gesture);
                }
            }
        }

        /// <summary>
        /// Clears the tracked finger and enters Free, which snapshots mCurMoveSpeed for the
        /// coasting in Update.
        /// </summary>
        public void OnDragCameraEnd()
        {
            mDraggedFingerIndex = -1;
            ChangeCameraState(CameraState.Free);
        }

        /// <summary>
        /// A no-op in observer mode. When the current state is RespawnLock, the switch succeeds
        /// only because LockToTarget is allowed; Reset runs either way.
        /// </summary>
        public void OnLockCamera()
        {
            if (m_observerCtrl != null) 
            {
                return;
            }
            ChangeCameraState(CameraState.LockToTarget);
            mBindController.Reset();
        }

        /// <summary>
        /// Max means "use the current mplayerstate". SuperDis and Normal do a full lock with a
        /// Reset and end in Normal. InScreenDis locks without a Reset and ends in LockLink.
        /// LockLink as input changes nothing.
        /// </summary>
        public void TryOnLockCamera(PlayerState state = PlayerState.Max)
        {
            if (m_observerCtrl != null || mBindController == null)
            {
                return;
            }

            if (state == PlayerState.Max)
            {
                state = mplayerstate;
            }


            if (state == PlayerState.SuperDis
                || state == PlayerState.Normal)
            {
                ChangeCameraState(CameraState.LockToTarget);
                mBindController.Reset();

                mplayerstate = PlayerState.Normal;
                m_bLockCamera = true;
            }
            else if (state == PlayerState.InScreenDis)
            {
                // Unlike the other branches, this one does not call Reset on the BindController.
                ChangeCameraState(CameraState.LockToTarget);
                mplayerstate = PlayerState.LockLink;
                m_bLockCamera = true;
            }
            else if (state == PlayerState.Max)
            {
                ChangeCameraState(CameraState.LockToTarget);
                mBindController.Reset();
                mplayerstate = PlayerState.Normal;
                m_bLockCamera = true;
            }
        }

        #endregion

        #region Event Handles

        /// <summary>
        /// Reacts only to the main hero. It disables joystick "2" and enters RespawnLock, which
        /// re-enables the BindController and Resets it; Update then moves to LockToTarget once the
        /// rig is within mAttachEndDistance of BindRoot.
        /// </summary>
        private void _OnActorRespawn(object sender, System.EventArgs e)
        {
            DynamicCharactor player = sender as DynamicCharactor;
            if (player == null)
            {
                return;
            }
            if (player.InstanceID == LevelInfoManager.GetInstance().GetMainHeroID())
            {
                EasyJoystickNGUI.Instance("2").enabled = false;
                ChangeCameraState(CameraState.RespawnLock);
            }
        }
        
        /// <summary>
        /// 角色出现的时候自动设置摄像机到角色位置
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="param"></param>
        public void _OnSetFocusToActorDone(object sender = null, System.EventArgs param = null)
        {
            DynamicCharactor hero = sender as DynamicCharactor;
            if (hero == null)
            {
                return;
            }
            if (!LevelInfoManager.GetInstance().m_bObserverMode 
                && DefaultSettingDefine.SkillOpType == 0)
            {
                canMoveCamera = false;
                ChangeCameraState(CameraState.LockToTarget);
            }
        }

        /// <summary>
        /// 拖拽平移，使用屏幕作为参考坐标系
        /// </summary>
        /// <param name="delta"></param>
        public void Drag_Move_Camera(Vector2 delta)
        {
            // Returns unless MapMode is one of the seven listed modes.
            if (CombatDataRemoteManager.GetInstance().MapMode != CombatMapMode.Map6v6
                && CombatDataRemoteManager.GetInstance().MapMode != CombatMapMode.Map8v8
                && CombatDataRemoteManager.GetInstance().MapMode != CombatMapMode.Map6v6middle
                && CombatDataRemoteManager.GetInstance().MapMode != CombatMapMode.Map8v8normal
                && CombatDataRemoteManager.GetInstance().MapMode != CombatMapMode.Map10v10
                && CombatDataRemoteManager.GetInstance().MapMode != CombatMapMode.Map6v6normal
                && CombatDataRemoteManager.GetInstance().MapMode != CombatMapMode.Map10v10normal
              )
            {
                return;
            }

            if (!canMoveCamera)
            {
                return;
            }

            ChangeCameraState(CameraState.Dragged);

            if (!mCameraRoot)
            {
                return;
            }

            Vector3 direction = new Vector3(delta.x / 10, 0, delta.y / 10);
            // The negation here, plus the one for team 1 below, leaves team 1 with the rotated
            // delta as-is and flips it for other teams.
            direction = dragRotate * direction * -1;
            int team = 1;
            if (!LevelInfoManager.GetInstance().m_bObserverMode)
            {
                team = LevelInfoManager.GetInstance().CurrentTeamID;
            }
            if (team == 1)
            {
                direction *= -1;
            }

            // Any input on joystick "1" or "2" cancels the pan for this frame.
            if (EasyJoystickNGUI.Instance("1").JoystickAxis != Vector2.zero ||
                        EasyJoystickNGUI.Instance("2").JoystickAxis != Vector2.zero)
            {
                return;
            }

            // Unity's normalized returns zero for near-zero vectors, so this is effectively a
            // nonzero test. When delta is zero, the previous mCurOPCamMoveSpeed is kept and
            // applied again.
            if (direction.normalized.magnitude > 0.05f )
            {
                mCurOPCamMoveSpeed = -skilopstrength * DefaultSettingDefine.ViewSensValue * direction.normalized*3;
            }

            direction = mCurOPCamMoveSpeed*Time.deltaTime;

            MoveCamera(direction);
            // Snapshots the velocity and time for the SkillOpType >= 4 inertia in Update.
            mReleaseOPCamSpeed = mCurOPCamMoveSpeed;
            mReleaseTime = Time.time;

        }

        /// <summary>
        /// 此方法用来设置相机移动速度的  为了把摄像机灵敏度设置和速度配置修改一致
        /// </summary>
        /// <param name="gesture"></param>
        /// <param name="bReverse"></param>
        private void Drag_Move_Camera(Gesture gesture, bool bReverse = false)
        {
            if (!mCameraRoot)
            {
                return;
            }

            Vector3 direction = new Vector3(gesture.deltaPosition.x, 0, gesture.deltaPosition.y);
            direction = dragRotate * direction;
            int team = 1;
            if (!LevelInfoManager.GetInstance().m_bObserverMode)
            {
                team = LevelInfoManager.GetInstance().CurrentTeamID;
            }
            //修改摄像机移动速度
            float fDrageString = dragStrength;
            if (LevelInfoManager.GetInstance().m_bObserverMode)
            {
                fDrageString = 0.1f;
            }
            if (team == 1)
            {
                direction = direction * (-1 * fDrageString);
            }
            else
            {
                direction = direction * fDrageString;
            }

            // Uses the same fixed-speed scheme as the Vector2 overload, but without the ×3, so
            // with ViewSensValue 1 the speed is 20 u/s.
            if (DefaultSettingDefine.SkillOpType >= 1)
            {
                if (EasyJoystickNGUI.Instance("1").JoystickAxis != Vector2.zero ||
                        EasyJoystickNGUI.Instance("2").JoystickAxis != Vector2.zero)
                {
                    return;
                }

                if (direction.normalized.magnitude > 0.05f)
                {
                    mCurOPCamMoveSpeed = -skilopstrength * DefaultSettingDefine.ViewSensValue * direction.normalized;
                }

                direction = mCurOPCamMoveSpeed * Time.deltaTime;

                MoveCamera(direction);
                mReleaseOPCamSpeed = mCurOPCamMoveSpeed;
                mReleaseTime = Time.time;
            }
            else
            {
                MoveCamera(direction);
                // For example, a 0.6-unit move over 0.016 s records 37.5 u/s, which Free later
                // decays.
                mCurMoveSpeed = direction / Time.deltaTime; // record move speed
            }
        }

        /// <summary>
        /// The observer branch of Update resets this to 0.01 on every frame without a key move.
        /// </summary>
        private float moveCameraSpeed = .01f;

        private float anotherMoveCameraSpeed = .01f;

        private float moveCameraAcceleratedSpeed = 0.3f;

        private enum KeyMoveState
        {
            None,
            LeftArrow,
            RightArrow,
            UpArrow,
            DownArrow
        };

        private Vector3 vMove = new Vector3();

        /// <summary>
        /// Base speed factor for the SkillOpType &gt;= 1 drag and its inertia.
        /// </summary>
        private float skilopstrength = 20.0f;


        private KeyMoveState keyHorizontalState;

        private KeyMoveState keyVerticalState;

        private KeyMoveState keyFirstState;

        private float moveSpeedMul = 1.0f;

        private void UpdateMouseMove()
        {
        }


        #region mobile

        /// <summary>
        /// Taken from Camera.main in Init unless already set. GetLocalPosition uses it for every
        /// in-frame test.
        /// </summary>
        private Camera gameCamera;
        private Camera uiCamera;

        /// <summary>
        /// Release snapshot and current velocity of the SkillOpType &gt;= 1 drag. Update decays
        /// them only when SkillOpType &gt;= 4.
        /// </summary>
        private Vector3 mReleaseOPCamSpeed = Vector3.zero;
        private Vector3 mCurOPCamMoveSpeed = Vector3.zero;
        /// <summary>
        /// While false, Update relocks once after the inertia ends and then sets it to true, so the
        /// relock fires once per drag.
        /// </summary>
        private bool CancelDrag = false;
        /// <summary>
        /// Panning sub-state for SkillOpType &gt;= 1. Normal means following, InScreenDis means
        /// panned with the hero visible, SuperDis means the hero is out of frame, and LockLink
        /// means relocked automatically after a pan.
        /// </summary>
        public enum PlayerState
        {
            Normal,         //正常
            InScreenDis,    //角色在镜头框内
            SuperDis,       //角色在镜头框外
            LockLink,       //锁定
            Max
        }
        /// <summary>
        /// Changed by On_Drag, TryOnLockCamera and the visibility block in Update.
        /// </summary>
        PlayerState mplayerstate = PlayerState.Normal;
        Vector3 MaxCurOPCamSpeed = new Vector3(9,0,6);
        private Vector3 mPlayerMoveDir = Vector3.zero;
        /// <summary>
        /// Per-frame dispatch, which does nothing before the battle or Init. The observer and
        /// SkillOpType &gt;= 4 branches return early, so the state-machine branches and the
        /// transmit scan only run for other settings.
        /// </summary>
        void Update()
        {
            if (!LevelInfoManager.GetInstance().m_BattleStarted.Value)
            {
                return;
            }
            if (!mInit)
            {
                return;
            }

            #region 角色在镜头内判断
            // Runs only in the panning sub-states. A visible hero immediately relocks to LockLink
            // unless a finger is still dragging.
            if (BvEventProcess.Instance.CurActiveHero != null 
                && mplayerstate != PlayerState.LockLink
                && mplayerstate != PlayerState.Normal) 
            {
                //角色位置
                if (!BinderIsInCam(BvEventProcess.Instance.CurActiveHero.transform.position))
                {
                    mplayerstate = PlayerState.SuperDis;
                }
                else
                {
                    mplayerstate = PlayerState.InScreenDis;
                    //复位到原始状态
                    if (!mDargingState)
                    {
                        TryOnLockCamera(PlayerState.InScreenDis);
                    }
                }

            }

            #endregion

            if(LevelInfoManager.GetInstance().m_bObserverMode && m_observerCtrl != null)
            {
                m_observerCtrl.Update(Time.deltaTime);
                bool bKeyMove = UpdateKeyMove();
                if (bKeyMove == false)
                {
                    moveCameraSpeed = .01f;
                    if (m_observerCtrl.FreeCamera)
                    {
                        UpdateMouseMove();
                    }
                }
                return;
            }
            else if(DefaultSettingDefine.SkillOpType >= 4)//镜头惯性的控制
            {
                if (!mCurOPCamMoveSpeed.Equals(Vector3.zero))
                {
                    float vSpeed = mReleaseOPCamSpeed.magnitude - 5 * (Time.time - mReleaseTime);
                    if (BinderIsInCam(BvEventProcess.Instance.CurActiveHero.transform.position))
                    {
                        vSpeed = 0.5f * vSpeed;
                    }
                    // Below 0.5 the inertia ends. With a 60 u/s release and the hero out of view,
                    // this happens after about 11.9 s.
                    if (vSpeed < 0.5f)
                    {
                        mCurOPCamMoveSpeed = Vector3.zero;
                    }
                    else
                    {
                        mCurOPCamMoveSpeed *= vSpeed / mCurOPCamMoveSpeed.magnitude;
                        MoveCamera(mCurOPCamMoveSpeed * Time.deltaTime);
                    }
                }
                else
                {


                    //没有被取消 复位
                    if (!CancelDrag
                        && BvEventProcess.Instance.CurActiveHero != null)
                    {
                        if (BinderIsInCam(BvEventProcess.Instance.CurActiveHero.transform.position))
                        {
                            TryOnLockCamera(PlayerState.InScreenDis);
                        }
                        CancelDrag = true;
                    }
                }
                return;
            }
            else if (mCurCameraState == CameraState.Free)
            {
                if (IsHeroAlive()
                    && mCameraRoot
                    && mBindController
                    && mBindController.BindRoot
                    && Vector3.Distance(mCameraRoot.position, mBindController.BindRoot.position) < attachRadius)
                {
                    ChangeCameraState(CameraState.AttachingToTarget);
                    return;
                }
                if (!mCurMoveSpeed.Equals(Vector3.zero))
                {
                    // Same linear decay as the SkillOpType inertia, but using reverseForce and
                    // without the halving.
                    float vSpeed = mReleaseSpeed.magnitude - reverseForce * (Time.time - mReleaseTime);
                    if (vSpeed < 0.5f)
                    {
                        mCurMoveSpeed = Vector3.zero;
                    }
                    else
                    {
                        mCurMoveSpeed *= vSpeed / mCurMoveSpeed.magnitude;
                        MoveCamera(mCurMoveSpeed * Time.deltaTime);
                    }
                }
            }
            else if (mCurCameraState == CameraState.AttachingToTarget)
            {
                if (mCameraRoot && mBindController && mBindController.BindRoot)
                {
                    if (HasCameraReachedTarget())
                    {
                        ChangeCameraState(CameraState.LockToTarget);
                    }
                    else
                    {
                        Vector3 vDir = Vector3.Normalize(mBindController.BindRoot.position - mCameraRoot.position);
                        MoveCamera(vDir * attachSpeed * Time.deltaTime);
                    }
                }
            }
            else if (mCurCameraState == CameraState.RespawnLock)
            {
                if (HasCameraReachedTarget())
                {
                    ChangeCameraState(CameraState.LockToTarget);
                }
            }

            // Transmit-target scan for the listed map modes. It runs only while dragging with a
            // living hero; the hero is dereferenced without a null check.
            if (CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.Map6v6middle
                || CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.Map8v8normal
                || CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.Map10v10
                || CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.Map6v6normal
                || CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.Map10v10normal)
            {
                if (mCurCameraState == CameraState.Dragged)
                {
                    if (BvEventProcess.Instance.CurActiveHero.Alive.Value)
                    {
                        m_listTmp.Clear();
                        DynamicCharactor candidate = null;
                        // The real distance cap is lockTransDist. min carries the best distance
                        // from earlier stages, but each later stage only runs when nothing has
                        // been found yet.
                        float min = 100;
                        //搜己方幻影
                        DynamicCharactorMgr.GetInstance().getAliveTypeActorByFilter_Team(BvEventProcess.Instance.CurActiveHero.TeamID, CharactorDataDefine.EACTORROLETYPE.PHANTOM, m_listTmp);
                        foreach (var ch in m_listTmp)
                        {
                            float distance = Vector3.Distance(mCameraRoot.position, ch.transform.position);
                            if (distance < lockTransDist && distance < min)
                            {
                                candidate = ch;
                                min = distance;
                            }
                        }

                        // Stages run in priority order: allied phantoms, then CHARACTOR_SUCCUBUS
                        // summons, then allied heroes if the buff check passes, then Slave actors
                        // if ISTransForm. The first stage with any actor within range wins.
                        if (candidate == null)
                        {
                            //搜己方召唤物
                            m_listTmp.Clear();
                            DynamicCharactorMgr.GetInstance().getAliveTypeActorByFilter_Team(BvEventProcess.Instance.CurActiveHero.TeamID, CharactorDataDefine.EACTORROLETYPE.CHARACTOR_SUCCUBUS, m_listTmp);
                            foreach (var ch in m_listTmp)
                            {
                                float distance = Vector3.Distance(mCameraRoot.position, ch.transform.position);
                                if (distance < lockTransDist && distance < min)
                                {
                                    candidate = ch;
                                    min = distance;
                                }
                            }
                        }

                        if (candidate == null && _CheckBuffCanSelect(m_couldtranEffect))
                        {
                            //搜己方英雄
                            m_listTmp.Clear();
                            DynamicCharactorMgr.GetInstance().getAliveTypeActorByFilter_Team(BvEventProcess.Instance.CurActiveHero.TeamID, CharactorDataDefine.EACTORROLETYPE.HERO, m_listTmp);
                            foreach (var ch in m_listTmp)
                            {
                                float distance = Vector3.Distance(mCameraRoot.position, ch.transform.position);
                                // Heroes whose OwnerID equals GetMainHeroMasterID are skipped.
                                if (ch.OwnerID == LevelInfoManager.GetInstance().GetMainHeroMasterID())
                                {
                                    continue;
                                }
                                else
                                {
                                    if (distance < lockTransDist && distance < min)
                                    {
                                        candidate = ch;
                                        min = distance;
                                    }
                                }
                            }

                            //变身
                            if (candidate == null)
                            {
                                if (LevelInfoManager.GetInstance().ISTransForm)
                                {
                                    m_listTmp.Clear();
                                    DynamicCharactorMgr.GetInstance().getAliveTypeActorByFilter_Team(BvEventProcess.Instance.CurActiveHero.TeamID, CharactorDataDefine.EACTORROLETYPE.Slave, m_listTmp);
                                    foreach (var ch in m_listTmp)
                                    {
                                        float distance = Vector3.Distance(mCameraRoot.position, ch.transform.position);
                                        if (distance < lockTransDist && distance < min)
                                        {
                                            candidate = ch;
                                            min = distance;
                                        }
                                    }
                                }
                            }
                        }

                        // A candidate becomes the hero's CurrentTransmits, enables the trans
                        // button and points the link line at it. Without a candidate, the button
                        // is disabled and the line is reset, but an older CurrentTransmits stays.
                        if (candidate != null)
                        {
                            BvEventProcess.Instance.CurActiveHero.CurrentTransmits = candidate;
                            BattleViewManager.Instance.SetTransButtonState(true);
                            if (LinkLine.Instance != null)
                            {
                                LinkLine.Instance.SetTargetWorldPos(candidate.transform.position);
                            }
                        }
                        else
                        {
                            BattleViewManager.Instance.SetTransButtonState(false);
                            if (LinkLine.Instance != null)
                            {
                                LinkLine.Instance.ResetWorldPos();
                            }
                        }
                        m_lastTransimtTime = Time.time;
                    }
                    else
                    {
                        BattleViewManager.Instance.SetTransButtonState(false);
                    }
                }
                else
                {
                    // Outside dragging, the button is turned off every frame, and the stored
                    // target is dropped 10 s after the last scan.
                    if (Time.time - m_lastTransimtTime > 10f && BvEventProcess.Instance.CurActiveHero != null)
                    {
                        BvEventProcess.Instance.CurActiveHero.CurrentTransmits = null;
                    }
                    BattleViewManager.Instance.SetTransButtonState(false);
                }
            }
        }

        /// <summary>
        /// Set during swipes by On_Drag and cleared in On_DragEnd. Update reads it to hold back the
        /// auto-relock.
        /// </summary>
        private bool mDargingState = false;

        private GameObject mUIArrow;

        private void _SetPlayerInCamDir()
        {
            if(BvEventProcess.Instance.CurActiveHero == null)
            {
                return;
            }

        }

        #region Check
        /// <summary>
        /// After the flip, the accepted band is x W/2 to W and y 0.15H to 0.75H, minus the corner x
        /// ≥ 5W/6, y &lt; H/3. On 1920×1080 that means x 960–1920 and y 162–810, excluding x ≥ 1600
        /// with y &lt; 360. Any input on joystick "1" or "2" also rejects.
        /// </summary>
        public bool IsPosInRightArea(Vector3 pos)
        {
            //选中右半屏幕
            if (!IsInRect(new Rect(Screen.width / 2f, Screen.height / 4f, Screen.width / 2f,
                                   Screen.height * 3 / 5f), pos, true) ||
                IsInRect(new Rect(Screen.width * 5 / 6f, Screen.height * 2f / 3f, Screen.width / 4f, Screen.height / 3f), pos, true))
            {
                return false;
            }

            if (EasyJoystickNGUI.Instance("1").JoystickAxis != Vector2.zero ||
                        EasyJoystickNGUI.Instance("2").JoystickAxis != Vector2.zero)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// When guiRect is set, rect is treated as top-origin and flipped to bottom-origin with y'
        /// = H - y - height. Only Pos.x and Pos.y are tested.
        /// </summary>
        public bool IsInRect(Rect rect, Vector3 Pos, bool guiRect = false)
        {
            if (guiRect)
            {
                rect = new Rect(rect.x, Screen.height - rect.y - rect.height, rect.width, rect.height);
            }
            return rect.Contains(Pos);
        }

        /// <summary>
        /// True only when both viewport coordinates are strictly inside 0.1 to 0.9, the central 80
        /// percent band. A viewport x of 0.95 gives 9500 and fails.
        /// </summary>
        public bool BinderIsInCam(Vector3 pos)
        {
            pos = GetLocalPosition(pos);
            return pos.x < 9000 && pos.x > 1000 && pos.y > 1000 && pos.y < 9000;
        }

        /// <summary>
        ///  世界坐标转换为视口坐标，放大10000倍
        /// </summary>
        /// <param name="pos"></param>
        /// <returns></returns>
        private Vector3 GetLocalPosition(Vector3 pos)
        {
            pos = gameCamera.WorldToViewportPoint(pos) * 10000;
            if (pos.z < 0)
            {
                pos *= -1;
            }
            return pos;
        }

        /// <summary>
        /// Raycasts only against the Terrain layer with Camera.main. A miss returns the origin,
        /// which looks the same as a real hit at (0,0,0).
        /// </summary>
        public Vector3 GetCurPointTerrainPos(Vector3 screenPoint)
        {
            Ray ray = Camera.main.ScreenPointToRay(screenPoint);     //转换为射线

            RaycastHit hit = new RaycastHit();                       //射线碰撞信息

            LayerMask mask = 1 << LayerMask.NameToLayer("Terrain"); //射线检测"Terrain"层

            if (Physics.Raycast(ray, out hit, float.MaxValue, mask)) //射线检测
            {
                return hit.point;
            }
            return new Vector3(0f, 0f, 0f);
        }

        /// <summary>
        /// Walks every buff of the active hero and returns true if any buff's Data.ID is in the
        /// list. Without a hero, or with no buff list, it returns false.
        /// </summary>
        private bool _CheckBuffCanSelect(List<int> effectid)
        {
            if (BvEventProcess.Instance.CurActiveHero != null)
            {
                bool is_contain = false;
                IEnumerator buff_list = CharactorBuffActionMgr.GetInstance().GetHeroListBuff(BvEventProcess.Instance.CurActiveHero.InstanceID);
                while (buff_list != null && buff_list.MoveNext())
                {
                    DynamicActorBuff buff = buff_list.Current as DynamicActorBuff;
                    if (buff != null && buff.Data != null && effectid.Contains(buff.Data.ID))
                    {
                        is_contain = true;
                    }
                }
                if (is_contain == true)
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Single path for all rig motion. It clamps the move to a box on FIRE and ICE and to the
        /// CheckPosition ellipse elsewhere, applies the SkillOpType &gt;= 2 visibility guard, then
        /// moves the root and recenters FogMesh, falling back to SceneMgr.
        /// </summary>
        private void MoveCamera(Vector3 direction)
        {
            if (mCameraRoot)
            {
                if (Application.loadedLevelName == "FIRE"
                    || Application.loadedLevelName == "ICE")
                {
                    mTempPosition = (mCameraRoot.position + direction);
                    mTempPosition.x = Mathf.Clamp(mTempPosition.x, -45f, 45f);
                    mTempPosition.z = Mathf.Clamp(mTempPosition.z, -10f, 10f);
                }
                else
                {
                    mTempPosition = (mCameraRoot.position + direction);
                    mTempPosition = CheckPosition(mTempPosition); 
                }

                //角色在镜头外 禁止移动镜头 要向回拉
                if (DefaultSettingDefine.SkillOpType >= 2)
                {
                    // Moving the camera by direction is equivalent to moving the hero by
                    // -direction relative to it. If the hero would leave the central band, the
                    // move is refused and the rig relocks; under SkillOpType 3 mInit is also
                    // cleared, muting the handlers until the next swipe start.
                    if (!BinderIsInCam(BvEventProcess.Instance.CurActiveHero.transform.position - direction)) //判断是否会移出框外
                    {
                        TryOnLockCamera(PlayerState.InScreenDis);
                        if (DefaultSettingDefine.SkillOpType == 3)
                        {
                            mInit = false;
                        }
                        return;
                    }
                    mInit = true;
                }
                mCameraRoot.position = mTempPosition;
                m_cameraPos.x = mCameraRoot.position.x;
                m_cameraPos.y = mCameraRoot.position.z;
                if (FogMesh.Instance != null)
                {
                    FogMesh.Instance.SetCenterPos(m_cameraPos);
                }
                else
                {
                    SceneMgr.GetInstance().SetCenter(m_cameraPos, 6);
                }
                // When IsCameraReachMapEdge is true, the classic coasting velocity is zeroed, so
                // coasting stops there.
                if (IsCameraReachMapEdge())
                {
                    mCurMoveSpeed = Vector3.zero;
                }
            }
        }

        /// <summary>
        /// Applies the position only in observer mode, when the hero is dead, or on the five listed
        /// map modes. The position is clamped by CheckPosition first, and in any other case nothing
        /// moves.
        /// </summary>
        private void SetCameraPos(Vector3 pos)
        {
            if (LevelInfoManager.GetInstance().m_bObserverMode || !IsHeroAlive()
                || CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.Map6v6middle
                || CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.Map8v8normal
                || CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.Map10v10
                || CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.Map6v6normal
                || CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.Map10v10normal)
            {

                mCameraRoot.position = CheckPosition(pos);
                m_cameraPos.x = mCameraRoot.position.x;
                m_cameraPos.y = mCameraRoot.position.z;
                if (FogMesh.Instance != null)
                {
                    FogMesh.Instance.SetCenterPos(m_cameraPos);
                }
                else
                {
                    SceneMgr.GetInstance().SetCenter(m_cameraPos, 6);
                }
            }
        }

        /// <summary>
        /// On FIRE and ICE, this is true at or beyond |x| 45 or |z| 10. Elsewhere it returns
        /// whatever CheckVisible reports for the root position.
        /// </summary>
        private bool IsCameraReachMapEdge()
        {
            if (mCameraRoot)
            {
                if (Application.loadedLevelName == "FIRE"
                    || Application.loadedLevelName == "ICE")
                {
                    Vector3 pos = mCameraRoot.position;
                    if (Mathf.Abs(pos.x) >= 45f || Mathf.Abs(mCameraRoot.position.z) >= 10f)
                    {
                        return true;
                    }
                }
                else
                {
                    if (CheckVisible(mCameraRoot.position))
                    {
                        return true;
                    }
                }
            }
            return false;
        }


        /// <summary>
        /// Also false whenever the root, the BindController or BindRoot is missing.
        /// </summary>
        private bool HasCameraReachedTarget()
        {
            return mCameraRoot && mBindController && mBindController.BindRoot &&
                   Vector3.Distance(mCameraRoot.position, mBindController.BindRoot.position) < mAttachEndDistance;
        }

        /// <summary>
        /// A null hero counts as alive; only an existing hero with Alive false returns false.
        /// </summary>
        private bool IsHeroAlive()
        {
            if (BvEventProcess.Instance.CurActiveHero != null && !BvEventProcess.Instance.CurActiveHero.Alive.Value)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Assistent Functions

        /// <summary>
        /// Requesting the current state does nothing, so re-entering Free does not re-take the
        /// release snapshot. Entry actions run only after CheckCanChange agrees.
        /// </summary>
        public void ChangeCameraState(CameraState cameraState)
        {
            if (cameraState == mCurCameraState)
            {
                return;
            }
            if (!CheckCanChange(mCurCameraState, cameraState))
            {
                return;
            }

            mCurCameraState = cameraState;
            switch (cameraState)
            {
                case CameraState.LockToTarget:
                    if (mBindController)
                    {
                        mBindController.enabled = true;
                    }
                    // Clearing the classic velocity means a later Free state does not coast with a
                    // stale speed.
                    mCurMoveSpeed = Vector3.zero;
                    break;
                case CameraState.Dragged:
                    if (mBindController)
                    {
                        mBindController.enabled = false;
                    }
                    break;
                case CameraState.Free:
                    // Takes the release snapshot that Update's Free branch decays from.
                    mReleaseSpeed = mCurMoveSpeed;
                    mReleaseTime = Time.time;
                    break;
                case CameraState.AttachingToTarget:
                    break;
                case CameraState.RespawnLock:
                    if (mBindController)
                    {
                        mBindController.enabled = true;
                        mBindController.Reset();
                    }
                    break;
            }
        }

        /// <summary>
        /// Only RespawnLock restricts transitions, allowing exits to LockToTarget or None; every
        /// other transition is allowed.
        /// </summary>
        private bool CheckCanChange(CameraState curState, CameraState nextState)
        {
            //处于复活时跟随摄像机状态inputState除了切换到Follow状态，阻止切换到其他状态
            if (curState == CameraState.RespawnLock)
            {
                if (nextState == CameraState.LockToTarget || nextState == CameraState.None)
                {
                    return true;
                }
                return false;
            }

            switch (nextState)
            {
                case CameraState.LockToTarget:
                    break;
                case CameraState.Dragged:
                    break;
                case CameraState.Free:
                    break;
                case CameraState.AttachingToTarget:
                    break;
            }
            return true;
        }

        /// <summary>
        /// 判定此位置是否可被观察
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        private bool CheckVisible(Vector3 position)
        {
            var x = 0;
            var y = 0;
            int team = 1;
            if (!LevelInfoManager.GetInstance().m_bObserverMode)
            {
                team = LevelInfoManager.GetInstance().CurrentTeamID;
            }
            if (team == 1)
            {
                x = (int)(position.x + HeightMap.width / 2);
                y = (int)(position.z + HeightMap.height / 2);
            }
            else
            {
                x = (int)(HeightMap.width / 2 - position.x);
                y = (int)(HeightMap.height / 2 - position.z);
            }

            float c = HeightMap.GetPixel(x, y).a;

            if (c < 0.1f)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        ///  检查位置是否超出限制，如果超出，则选择一个边界点赋给镜头
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        private Vector3 CheckPosition(Vector3 position)
        {
            float a = 75;
            float b = 40; //镜头边界
            if (DefaultSettingDefine.SkillOpType > 0)
            {
                a = 85;
            }
            if (CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.Map8v8normal
                || CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.Map10v10
                || CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.Map10v10normal)
            {
                a = 85;
                b = 70;
            }
            if (CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.Map6v6normal)
            {
                a = 50;
                b = 14;
            }
            float changeX = position.x;
            float changeZ = position.z;
            float value = (changeX * changeX) / (a * a) + (changeZ * changeZ) / (b * b);
            if (value <= 1)
            {
                return position;
            }

            // On the z axis the slope is undefined, so the point snaps straight to ±b.
            if (changeX == 0)
            {
                if (changeZ < 0)
                {
                    return new Vector3(0, position.y, -b);
                }
                else
                {
                    return new Vector3(0, position.y, b);
                }
            }

            // Projects along the ray from the origin: substituting z = kx into the ellipse gives x
            // = ab / sqrt(b² + a²k²). For (50,y,-14) with a 50, b 14: k = -0.28 and x = sqrt(1250)
            // ≈ 35.36, so z ≈ -9.9.
            float k = changeZ / changeX;
            var targetX = Mathf.Sqrt((a * a) * (b * b) / ((b * b) + (a * a) * (k * k)));
            var targetZ = 0f;
            if (changeX < 0)
            {
                targetX = -targetX;
                targetZ = k * targetX;
            }
            else
            {
                targetZ = k * targetX;
            }

            return new Vector3(targetX, position.y, targetZ);
        }

        private Vector3 GetPosition(Vector3 position, Vector3 dir)
        {
            Vector3 realpos = position + dir;
            return realpos;
        }
        #endregion

        /// <summary>
        /// Read-only view of the current mode. Changes must go through ChangeCameraState.
        /// </summary>
        public CameraState cameraState { get { return mCurCameraState; } }

        /// <summary>
        /// Awake runs before Start, so a sibling XData component can override the tuning values and
        /// the enabled flag before any setup happens.
        /// </summary>
        private void Awake()
        {
            XDataFreeMoveCameraController xData = GetComponent<XDataFreeMoveCameraController>();
            if (xData != null)
            {
                base.enabled = xData.enabled;
                dragStrength = xData.dragStrength;
                dragDeadRange = xData.dragDeadRange;
                reverseForce = xData.reverseForce;
                attachRadius = xData.attachRadius;
                attachSpeed = xData.attachSpeed;
            }
        }


		//设置键盘屏蔽
        /// <summary>
        /// 屏蔽键盘输入
        /// </summary>
        /// <returns></returns>
        private bool UpdateKeyMove()
        {
		    return false;
        }

        /// <summary>
        /// 加速移动摄像头
        /// </summary>
        /// <param name="moveSpeed"></param>
        /// <returns></returns>
        private float AcceleratedMoveCameraSpeed(float moveSpeed)
        {
            moveSpeed += Time.deltaTime * moveCameraAcceleratedSpeed;
            moveSpeed = Mathf.Clamp(moveSpeed, .01f, .4f);
            return moveSpeed;
        }

        /// <summary>
        /// 加速停止摄像头
        /// </summary>
        /// <param name="moveSpeed"></param>
        /// <param name="acceleratedSpeed"></param>
        /// <returns></returns>
        private float AcceleratedStopCameraSpeed(float moveSpeed, float acceleratedSpeed)
        {
            if (moveSpeed == 0)
                return 0;
            moveSpeed -= Time.deltaTime * acceleratedSpeed;
            moveSpeed = Mathf.Clamp(moveSpeed, 0, .4f);

            return moveSpeed;
        }

        private float StopCameraMove(float moveSpeed, float acceleratedSpeed)
        {
            if (moveSpeed == 0)
                return 0;

            if (acceleratedSpeed > .2f)
            {
                acceleratedSpeed = AcceleratedStopCameraSpeed(acceleratedSpeed, 1.3f);
            }
            if (acceleratedSpeed <= .2f)
            {
                acceleratedSpeed = AcceleratedStopCameraSpeed(acceleratedSpeed, .2f);
            }
            //判断是否为0
            if ((int)(moveSpeed * 50) != 0)
            {
                moveSpeed = moveSpeed > 0 ? acceleratedSpeed : -acceleratedSpeed;
            }
            else
            {
                moveSpeed = 0;
            }
            return moveSpeed;
        }

        /// <summary>
        /// 按键
        /// </summary>
        /// <param name="pressKey"></param>
        private void CameraMoveKey(KeyMoveState pressKey, KeyMoveState mAnotherKeyMoveState, out float moveDis, out KeyMoveState mKeyMoveState, bool isNegative)
        {
            if (mAnotherKeyMoveState == KeyMoveState.None)
            {
                keyFirstState = pressKey;
            }

            moveCameraSpeed = AcceleratedMoveCameraSpeed(moveCameraSpeed);
            moveDis = isNegative ? -moveCameraSpeed : moveCameraSpeed;
            mKeyMoveState = pressKey;

            if (mAnotherKeyMoveState != KeyMoveState.None && keyFirstState != pressKey)
            {
                anotherMoveCameraSpeed = AcceleratedMoveCameraSpeed(anotherMoveCameraSpeed);
                moveDis = isNegative ? -anotherMoveCameraSpeed : anotherMoveCameraSpeed;
            }
            else if (mAnotherKeyMoveState == KeyMoveState.None && keyFirstState == pressKey)
            {
                anotherMoveCameraSpeed = .01f;
            }
        }

        #endregion
    }
}
