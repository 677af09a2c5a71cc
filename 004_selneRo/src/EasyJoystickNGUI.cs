using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A virtual joystick drawn with NGUI: the move stick ("0"), the skill stick ("1") and the
/// special stick ("2"). A touch that starts on it takes it over; dragging sets its axis, and its
/// receiver hears On_JoystickMoveStart, On_JoystickMove, On_JoystickMoveEnd and
/// On_JoystickTouchUp with a MovingJoystick.
/// </summary>
public class EasyJoystickNGUI : MonoBehaviour
{
    public enum MobileSide
    {
        LEFT = 0,
        RIGHT = 1,
    }

    public enum SkillButtonAlignType
    {
        Normal = 0,
        Eye = 1,
    }

    private static Dictionary<string, EasyJoystickNGUI> s_Joysticks = new Dictionary<string, EasyJoystickNGUI>();

    public string joystickName = "0";
    public GameObject receiverGameObject = null;
    public Transform touchTransform = null;
    public Transform areaTransform = null;
    public float radius = 100f;
    public float OutValue = 0f;
    public bool enable = true;
    public bool isActivated = true;
    public bool virtualJoystick = false;
    public bool RestrictArea = true;
    public bool bTPTeachState = false;
    public int JoyStickMoveType = 0;
    public int joystickIndex = -1;
    public Vector3 specialJoystickPos = Vector3.zero;

    private Vector2 m_Center = Vector2.zero;
    private Vector2 m_Axis = Vector2.zero;
    private Vector2 m_Value = Vector2.zero;
    private bool m_bMoving = false;

    /// <summary>
    /// The joystick registered under the name, or null.
    /// </summary>
    public static EasyJoystickNGUI Instance(string name)
    {
        EasyJoystickNGUI joystick;
        s_Joysticks.TryGetValue(name, out joystick);
        return joystick;
    }

    /// <summary>
    /// The joystick whose name is the value of the index (MobileSide.LEFT is "0").
    /// </summary>
    public static EasyJoystickNGUI Instance(Enum index)
    {
        return Instance(Convert.ToInt32(index).ToString());
    }

    public Vector2 JoystickAxis
    {
        get { return m_Axis; }
    }

    public Vector2 JoystickValue
    {
        get { return m_Value; }
    }

    /// <summary>
    /// The finger is still within the stick's reach (dragged beyond it, an aimed skill is being
    /// called off).
    /// </summary>
    public bool TouchIn
    {
        get { return m_Value.magnitude <= radius; }
    }

    void Awake()
    {
        s_Joysticks[joystickName] = this;
    }

    void OnDestroy()
    {
        EasyJoystickNGUI cur;
        if (s_Joysticks.TryGetValue(joystickName, out cur) && cur == this)
            s_Joysticks.Remove(joystickName);
    }

    /// <summary>
    /// Puts the stick over a button: its centre at the button's screen position, its reach the
    /// button's size, and the button's icon on the thumb.
    /// </summary>
    public void SetCenterPosition(Vector3 worldPos, Vector3 size, int align, string icon, UIAtlas atlas, float scale = 1f)
    {
        Camera cam = Camera.main;
        Vector3 screen = cam != null ? cam.WorldToScreenPoint(worldPos) : worldPos;
        m_Center = new Vector2(screen.x, screen.y);
        radius = Mathf.Max(size.x, size.y) * 0.5f * (scale > 0f ? scale : 1f);
        if (touchTransform != null)
        {
            touchTransform.position = worldPos;
            UISprite sprite = touchTransform.GetComponent<UISprite>();
            if (sprite != null)
            {
                if (atlas != null)
                    sprite.atlas = atlas;
                if (!string.IsNullOrEmpty(icon))
                    sprite.spriteName = icon;
            }
        }
    }

    public void SetCenterPosition(Vector3 worldPos, Vector3 size, int align, SkillButtonAlignType type, UIAtlas atlas)
    {
        SetCenterPosition(worldPos, size, align, type.ToString(), atlas);
    }

    private MovingJoystick _Move()
    {
        MovingJoystick move = new MovingJoystick();
        move.joystickName = joystickName;
        move.joystickAxis = m_Axis;
        move.joystickValue = m_Value;
        move.joystick = this;
        return move;
    }

    private void _Send(string message)
    {
        if (receiverGameObject != null)
            receiverGameObject.SendMessage(message, _Move(), SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// A finger touched: inside the stick's reach (or anywhere when the area isn't restricted)
    /// it takes the stick over.
    /// </summary>
    public void On_TouchStart(Gesture gesture)
    {
        if (!enabled || !enable || !isActivated || joystickIndex != -1)
            return;
        if (RestrictArea && Vector2.Distance(gesture.position, m_Center) > radius)
            return;
        if (!RestrictArea)
            m_Center = gesture.position;
        joystickIndex = gesture.fingerIndex;
        m_Axis = Vector2.zero;
        m_Value = Vector2.zero;
    }

    /// <summary>
    /// The finger moved: the axis is its offset over the reach, at most 1 long.
    /// </summary>
    public void On_TouchDown(Gesture gesture)
    {
        if (gesture.fingerIndex != joystickIndex)
            return;
        Vector2 offset = gesture.position - m_Center;
        m_Value = offset;
        m_Axis = radius > 0f ? Vector2.ClampMagnitude(offset / radius, 1f) : Vector2.zero;
        if (!m_bMoving && m_Axis != Vector2.zero)
        {
            m_bMoving = true;
            _Send("On_JoystickMoveStart");
        }
        if (m_bMoving)
            _Send("On_JoystickMove");
    }

    public void On_TouchUp(Gesture gesture)
    {
        if (gesture.fingerIndex != joystickIndex)
            return;
        if (m_bMoving)
            _Send("On_JoystickMoveEnd");
        _Send("On_JoystickTouchUp");
        m_bMoving = false;
        joystickIndex = -1;
        m_Axis = Vector2.zero;
        m_Value = Vector2.zero;
    }
}
