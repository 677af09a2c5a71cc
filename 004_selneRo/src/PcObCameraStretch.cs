/*
 * Lets an observer zoom the main camera in and out along its own forward axis during a battle, in
 * observer mode only. Awake finds the camera and subscribes to the battle clock and the battle-end
 * event; the first qualifying clock tick records the camera's starting local position, derives
 * near and far limits from it and enables control. Each frame Update handles Right Shift, then
 * applies mouse-wheel zoom, then handles Z and any automatic glide, all driven by the private
 * CameraState machine. Battle end sets the state back to None, which stops all camera movement.
 */
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using evvaRa.Charactor;
using galvaTra;
using galvaTra.Charactor;
using cybeZo;
using UE = UnityEngine;

public class PcObCameraStretch : UE.MonoBehaviour {
    /// <summary>
    /// None: inactive. NoControl: resting at the start position. ScrollControl: mouse wheel zooms.
    /// RestoreCamera: gliding back to the start. AutoFarCamera: gliding out to the far limit, after
    /// which wheel control takes over.
    /// </summary>
    enum CameraState {
        None,
        NoControl,
        ScrollControl,
        RestoreCamera,
        AutoFarCamera
    }

    const float moveDistance = 4.0f;
    const int scrollSpeed = 3;

    UE.Transform mainCamera = null;

    /// <summary>
    /// Starting local position captured by InitData; RestoreCamera glides back toward it and then
    /// snaps onto it exactly.
    /// </summary>
    UE.Vector3 stretchVectorNum = UE.Vector3.zero;
    UE.Vector3 stretchVectorNumMin = UE.Vector3.zero;
    UE.Vector3 stretchVectorNumMax = UE.Vector3.zero;
    bool isInitCombat = false;
    /// <summary>
    /// Each limit is replaced once, by the camera's actual position the first time the wheel pushes
    /// past it; later clamps reuse that stored position.
    /// </summary>
    bool initStretchVectorNumMax = false;
    bool initStretchVectorNumMin = false;

    float cameraChangeSpeed;
    /// <summary>
    /// Per-second drop in the glide step; each glide starts at cameraChangeMaxSpeed and slows
    /// toward a floor of 0.1 units per frame.
    /// </summary>
    float acceleratedSpeed = 4.0f;
    float cameraChangeMaxSpeed = 0.5f;

    CameraState secenCameraState = CameraState.None;

    void Awake() {
        // Outside observer mode nothing is initialised, so no clock listener moves the state off
        // None and every key and wheel input is ignored.
        if (TSingleton<LevelInfoManager>.GetInstance().m_bObserverMode) {
            Init();
        }
    }

    void Init() {
        InitComponent();
        InitListener();
    }

    void InitComponent() {
        UE.GameObject obj = UE.GameObject.Find("camera_root/camera_main");
        if (obj) {
            mainCamera = obj.transform;
        }
    }

    void InitData() {
        if (mainCamera) {
            stretchVectorNum = mainCamera.localPosition;
        }

        // Limits lie on the line from the parent origin through the start position, moveDistance
        // closer and farther. Example: start (0,6,-8) has magnitude 10, so min is (0,3.6,-4.8) at
        // magnitude 6 and max is (0,8.4,-11.2) at magnitude 14.
        stretchVectorNumMin = stretchVectorNum.normalized * (stretchVectorNum.magnitude - moveDistance);
        stretchVectorNumMax = stretchVectorNum.normalized * (stretchVectorNum.magnitude + moveDistance);

        cameraChangeSpeed = cameraChangeMaxSpeed;
    }

    void InitListener() {
        TSingleton<LevelInfoManager>.GetInstance().m_BattleTime.AddListener(OnBattleTimeUpdate);
        // RemoveListener passes a fresh delegate of the same method, which C# delegate equality
        // still matches for removal.
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.BattleEnd, new System.EventHandler<System.EventArgs>(_OnBattleEnd));
    }

    void RemoveListener() {
        TSingleton<LevelInfoManager>.GetInstance().m_BattleTime.RemoveListener(OnBattleTimeUpdate);
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.BattleEnd, new System.EventHandler<System.EventArgs>(_OnBattleEnd));
    }

    void Update() {
        // Order matters: a Right Shift press that enters ScrollControl lets the wheel act in this
        // same frame.
        SrollWheelSwitch();
        ScrollWheelSetCamera();
        KeySetSetCamera();
    }

    void OnDestroy() {
        RemoveListener();
    }

    void ScrollWheelSetCamera() {
        if (mainCamera != null && secenCameraState == CameraState.ScrollControl) {
            // Wheel axis times scrollSpeed becomes a step along the camera's local z.
            float scroll = UE.Input.GetAxis("Mouse ScrollWheel") * scrollSpeed;
            ScrollCameraStretch(scroll);
        }

    }

    void KeySetSetCamera() {
        if (mainCamera == null) {
            return;
        }

        if (UE.Input.GetKeyDown(UE.KeyCode.Z)) {
            // Z from wheel control glides back to the start; Z while resting glides out to the far
            // limit. Other states ignore Z.
            if (secenCameraState == CameraState.ScrollControl) {
                secenCameraState = CameraState.RestoreCamera;
            } else if (secenCameraState == CameraState.NoControl) {
                secenCameraState = CameraState.AutoFarCamera;
            }
        }

        if (secenCameraState == CameraState.AutoFarCamera) {
            // The step shrinks each frame before the clamp. At 60 fps (deltaTime about 0.0167) it
            // drops about 0.067 per frame: 0.5, 0.433, 0.367 and so on, holding at 0.1 from about
            // the seventh frame.
            cameraChangeSpeed = cameraChangeSpeed - acceleratedSpeed * UE.Time.deltaTime;
            cameraChangeSpeed = UE.Mathf.Clamp(cameraChangeSpeed, 0.1f, cameraChangeMaxSpeed);
            SetCameraStretch(stretchVectorNumMax, cameraChangeSpeed);
        } else if (secenCameraState == CameraState.RestoreCamera) {
            cameraChangeSpeed = cameraChangeSpeed - acceleratedSpeed * UE.Time.deltaTime;
            cameraChangeSpeed = UE.Mathf.Clamp(cameraChangeSpeed, 0.1f, cameraChangeMaxSpeed);
            SetCameraStretch(stretchVectorNum, cameraChangeSpeed);
        }
    }

    void SrollWheelSwitch() {
        if (UE.Input.GetKeyDown(UE.KeyCode.RightShift)) {
            if (secenCameraState == CameraState.NoControl) {
                secenCameraState = CameraState.ScrollControl;
            } else if (secenCameraState == CameraState.ScrollControl) {
                secenCameraState = CameraState.RestoreCamera;
            }
        }
    }

    void SetCameraStretch(UE.Vector3 needStretchNum, float changeSpeed) {
        var mainCameraPos = mainCamera.localPosition;
        // Arrival is judged on height alone: within 0.3 of the target's y the glide ends and the
        // state advances.
        if (UnityEngine.Mathf.Abs(mainCameraPos.y - needStretchNum.y) < 0.3f) {
            RestCameraState();
            return;
        }

        // Below the target height the step is negated, so the camera moves backward along its
        // local z; otherwise it steps forward.
        if (mainCamera.localPosition.y < needStretchNum.y) {
            changeSpeed = -changeSpeed;
        }
        UE.Vector3 moveDirty = new UE.Vector3(0.0f, 0.0f, changeSpeed);
        mainCamera.Translate(moveDirty, UE.Space.Self);
    }

    void ScrollCameraStretch(float scrollNum) {
        var scroll = new UE.Vector3(0.0f, 0.0f, scrollNum);
        mainCamera.Translate(scroll, UE.Space.Self);

        var mainCameraPos = mainCamera.localPosition;
        // Clamping compares only y, but once past a limit the whole position, x and z included, is
        // reset to the stored limit.
        if (mainCameraPos.y >= stretchVectorNumMax.y) {
            if (!initStretchVectorNumMax) {
                initStretchVectorNumMax = true;
                stretchVectorNumMax = mainCamera.localPosition;
            }
            mainCamera.localPosition = stretchVectorNumMax;
        }

        if (mainCamera.localPosition.y <= stretchVectorNumMin.y) {
            if (!initStretchVectorNumMin) {
                initStretchVectorNumMin = true;
                stretchVectorNumMin = mainCamera.localPosition;
            }
            mainCamera.localPosition = stretchVectorNumMin;
        }
    }

    void RestCameraState() {
        // Restores the full step so the next glide starts fast again.
        cameraChangeSpeed = cameraChangeMaxSpeed;

        switch (secenCameraState) {
            case CameraState.AutoFarCamera:
                secenCameraState = CameraState.ScrollControl;
                break;
            case CameraState.RestoreCamera:
                // Snapping removes the up-to-0.3 height gap left when the glide stopped.
                mainCamera.localPosition = stretchVectorNum;
                secenCameraState = CameraState.NoControl;
                break;
            default:
                secenCameraState = CameraState.NoControl;
                break;
        }
    }

    /// <summary>
    /// Camera state starts once, on the first tick when the battle is open, cur is not 300 and more
    /// than 20 seconds have run (7200 less cur).
    /// </summary>
    void OnBattleTimeUpdate(int cur, int last) {
        int battleTimeMax = 7200;
        int left = battleTimeMax - cur;
        // isInitCombat is never reset, so this runs once per component; after battle end sets
        // None, later ticks leave the state at None.
        if (!isInitCombat && cur != 300 && left > 20 && TSingleton<LevelInfoManager>.GetInstance().BattleOpened) {
            InitData();
            secenCameraState = CameraState.NoControl;
            isInitCombat = true;
        }
    }

    void _OnBattleEnd(object sender, System.EventArgs arg) {
        // With None, KeySetSetCamera takes neither glide branch, so a glide in progress stops
        // where it is.
        secenCameraState = CameraState.None;
    }
}
