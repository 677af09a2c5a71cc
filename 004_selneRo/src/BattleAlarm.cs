/*
 * Drives the battle alarm button. A tap flips the shared alarm type between Attack and Defend, and
 * a drag hands the touch to the third virtual joystick so the player can aim the alarm. EasyTouch
 * touch-down records the latest finger not held by the first two joysticks, and the drag replays
 * that finger into the alarm joystick. When that finger lifts, the button is restored and two
 * counters decide whether the alarm may be sent. The counters rise on each BattleLockGuild UI
 * event, and Update resets them on a 5 second and a 20 second cycle.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using cybeZo;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.UIScript;
using galvaTra.Audio;
public class BattleAlarm : MonoBehaviour
{
    /// <summary>
    /// Length in seconds of the window after which Update resets refreshTime and the total alarm
    /// count to their start values.
    /// </summary>
    const int ELAPSE_TIME = 20;
    const int USE_TIME = 5;
    const int SHORT_ELAPSE_TIME = 5;
    const int SHORT_USE_TIME = 2;

    /// <summary>
    /// Static, so the chosen type outlives this component and is shared by the button icon and the
    /// joystick sprite.
    /// </summary>
    public static BattleAlarmType CurrrentAlarmType = BattleAlarmType.Attack;
    private Transform transJoyPos;
    /// <summary>
    /// Static because On_TouchDown is static; it is replayed into joystick "2" when a drag starts.
    /// </summary>
    private static Gesture _lastGesture;
    private Transform transAlarm;
    private GameObject objAlarm;                            //alarm button
    private GameObject objAttack;                           
    private GameObject objDefend;
    private UISprite uiTouchSprite;
    private Vector3 vecAlarmButtonInitPositon;
    /// <summary>
    /// Result of the last alarm drag release: false once the 20 second total passes 5, true
    /// otherwise.
    /// </summary>
    public static bool bSendAlarm = true;
    private float fDelayTime = 0.1f;
    /// <summary>
    /// Confirmations counted in the current 20 second window, starting at 1; more than 5 blocks
    /// sending.
    /// </summary>
    private int alarmTotleTimes = 1;
    /// <summary>
    /// Confirmations counted since the last 5 second reset, starting at 1; above 2 only a warning
    /// tip is shown.
    /// </summary>
    private int alarmTimes = 1;
    private float refreshTime;
    private TouchState touchState;
    void Awake()
    {
        // Settings come from an XDataBattleAlarm on the same object when present; without it
        // transJoyPos stays unset, and OnDragAlarm needs it to place the joystick.
        XDataBattleAlarm xDataBattleAlarm = this.GetComponent<XDataBattleAlarm>();
        if (xDataBattleAlarm != null)
        {
            this.enabled = xDataBattleAlarm.enabled;
            transJoyPos = xDataBattleAlarm.transJoyPos;
        }
        _Init();
    }
    void Update()
    {
        // The window timer advances only while it is under ELAPSE_TIME and alarmTotleTimes is
        // non-zero.
        if (refreshTime < ELAPSE_TIME && alarmTotleTimes != 0)
        { 
            refreshTime += Time.deltaTime;
        }
        // The short counter goes back to 1 on every frame whose whole seconds are a positive
        // multiple of 5. For example, refreshTime 10.4 gives 10 % 5 == 0, so confirmations made
        // during that second are wiped on the next frame.
        if ((int)refreshTime > 0 && (int)refreshTime % 5 == 0)
        {
             alarmTimes = 1;
        }
        // At 20 seconds both the timer and the total count restart, opening a new window.
        if (refreshTime >= ELAPSE_TIME)
        {
            refreshTime = 0;
            alarmTotleTimes = 1;
        }
    }
    void OnDestroy()
    {
        _RemoveListener();
    }
    void _Init()
    {
        _InitComponent();
        _InitListener();
    }

    void _InitComponent()
    {
        Transform trans = base.transform;
        transAlarm = trans;
        if (transAlarm != null)
        {
            objAlarm = transAlarm.gameObject;
            vecAlarmButtonInitPositon = transAlarm.localPosition;
            objAttack = transAlarm.Find("Attack").gameObject;
            objDefend = transAlarm.Find("Defend").gameObject;

            // A tap toggles the alarm type; the start of a drag switches over to the joystick.
            UIEventListener.Get(transAlarm.gameObject).onClick = OnClickAlarm;
            UIEventListener.Get(transAlarm.gameObject).onDragStart = OnDragAlarm;
        }
    }

    void _InitListener()
    {
        EasyTouch.On_TouchDown += On_TouchDown;
        EasyTouch.On_TouchUp += On_TouchUp;
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.BattleLockGuild, ConfirmMiniMapWarnPosition);
    }

    void _RemoveListener()
    {
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.BattleLockGuild, ConfirmMiniMapWarnPosition);
        EasyTouch.On_TouchDown -= On_TouchDown;
        EasyTouch.On_TouchUp -= On_TouchUp;
        EasyTouch.ClearEvent();
    }

    void _SetAlarmIcon(BattleAlarmType type)
    {
        if (type == BattleAlarmType.Attack)
        {
            objAttack.SetActive(true);
            objDefend.SetActive(false);
        }
        else if (type == BattleAlarmType.Defend)
        {
            objAttack.SetActive(false);
            objDefend.SetActive(true);
        }
    }

    /// <summary>
    /// Skips touches from fingers held by joysticks "0" and "1", so the movement sticks do not
    /// overwrite the stored gesture.
    /// </summary>
    public static void On_TouchDown(Gesture gesture)
    {
        if (EasyJoystickNGUI.Instance("0").joystickIndex != gesture.fingerIndex &&
            EasyJoystickNGUI.Instance("1").joystickIndex != gesture.fingerIndex)
        {
            _lastGesture = gesture;
        }
    }

    public void On_TouchUp(Gesture gesture)
    {
        // Reacts only when the released finger drives joystick "2", that joystick is in alarm mode
        // and this button started the drag.
        if (EasyJoystickNGUI.Instance("2").joystickIndex == gesture.fingerIndex &&
            JoystickListener.CurrentJoyStickType == JoystickListener.JoyStickType.Alarm && touchState == TouchState.TouchDrag)
        {
            // Tells UI listeners the joystick is no longer held, then puts the button back at its
            // starting position.
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.ClickJoyStickEvent, false);
            if (transAlarm != null)
            {
                transAlarm.localPosition = vecAlarmButtonInitPositon;
                objAlarm.SetActive(true);
                touchState = TouchState.TouchUp;
            }
            // Example: after five BattleLockGuild events in one 20 second window, alarmTotleTimes
            // is 6, so the tip is shown and sending is refused. With fewer, a second event inside
            // 5 seconds makes alarmTimes 3, which shows the tip but still allows sending.
            if (alarmTotleTimes > 5)
            {
                TSingleton<AudioController>.GetInstance().PlayAudio(1122);
                BattleViewTips.Instance.OutputTips(BattleViewTips.TipsSource.Default, UIStringHelper.GetUIStringInfo((uint)UI_String.STR_ALARM_TIMES), Color.red);
                bSendAlarm = false;
            }
            else
            {
                if (alarmTimes > 2)
                {
                    TSingleton<AudioController>.GetInstance().PlayAudio(1122);
                    BattleViewTips.Instance.OutputTips(BattleViewTips.TipsSource.Default, UIStringHelper.GetUIStringInfo((uint)UI_String.STR_ALARM_TIMES), Color.red);
                }
                bSendAlarm = true;
            }
        }
    }

    void _SetButtonState(bool bPress)
    {
        if (bPress)
        {
            objAlarm.SetActive(false);
            _SetJoyStickSprite(CurrrentAlarmType);
        }
    }

    /// <summary>
    /// Looks up the joystick "2" touch sprite once and caches it. Attack and Defend pick the sprite
    /// of the same name; other types leave it unchanged.
    /// </summary>
    void _SetJoyStickSprite(BattleAlarmType type)
    {
        if (uiTouchSprite == null)
        {
            uiTouchSprite = EasyJoystickNGUI.Instance("2").touchTransform.GetComponent<UISprite>();
        }

        if (uiTouchSprite != null)
        {
            if (type == BattleAlarmType.Attack)
            {
                uiTouchSprite.spriteName = "Attack";
            }
            else if (type == BattleAlarmType.Defend)
            {
                uiTouchSprite.spriteName = "Defend";
            }
        }
    }

    void OnDragAlarm(GameObject go)
    {
        // Only starts a drag while joystick "2" is idle, so repeated drag events during one hold
        // are ignored.
        if (!EasyJoystickNGUI.Instance("2").enabled)
        {
            JoystickListener.CurrentJoyStickType = JoystickListener.JoyStickType.Alarm;
            EasyJoystickNGUI.Instance("2").enabled = true;
            EasyJoystickNGUI.Instance("2").isActivated = true;

            BoxCollider colJoyButton = transform.gameObject.collider as BoxCollider;
            // The collider size is scaled by the object's world scale before it is handed to the
            // joystick together with the stored centre position.
            Vector3 size = Vector3.Scale(colJoyButton.size, transform.lossyScale);
            var atlas = TSingleton<selneRo.Project.UIScript.DynamicAtlas>.GetInstance().GetAtlas(UIPrefabManager.UIDefine["BattleDynamicAtlas"]);
            EasyJoystickNGUI.Instance("2").SetCenterPosition(transJoyPos.position, size, 2, "Attack", atlas);

            // Replaying the recorded gesture makes the joystick treat the finger already on the
            // button as its own touch.
            EasyJoystickNGUI.Instance("2").On_TouchStart(_lastGesture);
            EasyJoystickNGUI.Instance("2").On_TouchDown(_lastGesture);

            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.ClickJoyStickEvent, true);

            // Hides the button and shows the current alarm type on the joystick sprite; TouchDrag
            // is the state On_TouchUp checks later.
            _SetButtonState(true);
            touchState = TouchState.TouchDrag;
        }
    }

    /// <summary>
    /// Flips between the two types and shows the matching child icon; any other type is left as it
    /// is.
    /// </summary>
    void OnClickAlarm(GameObject go)
    {
        if (CurrrentAlarmType == BattleAlarmType.Attack)
        {
            CurrrentAlarmType = BattleAlarmType.Defend;
        }
        else if (CurrrentAlarmType == BattleAlarmType.Defend)
        {
            CurrrentAlarmType = BattleAlarmType.Attack;
        }
        _SetAlarmIcon(CurrrentAlarmType);
    }
    /// <summary>
    /// Each BattleLockGuild event counts toward both the 5 second and the 20 second limits checked
    /// in On_TouchUp.
    /// </summary>
    void ConfirmMiniMapWarnPosition(object param)
    {
        alarmTotleTimes++;
        alarmTimes++;
    }
}
