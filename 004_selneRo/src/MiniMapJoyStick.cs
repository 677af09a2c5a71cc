/*
 * Lets a press on the minimap start the joystick registered as "2", centred on JoyPos and sized
 * from this object's box collider. It replays the touch that EasyTouch last reported for a finger
 * not held by joysticks "0" or "1".
 */
using UnityEngine;

public class MiniMapJoyStick : MonoBehaviour
{
    private Transform JoyPos;

    void Awake()
    {
       XDataMiniMapJoyStick xData = gameObject.GetComponent<XDataMiniMapJoyStick>();
       if (xData != null)
       {
            enabled = xData.enabled;
            JoyPos = xData.JoyPos;

           Destroy(xData);
       }
    }

    static Gesture _lastGesture;

    void OnEnable()
    {
        EasyTouch.On_TouchDown += On_TouchDown;
    }

    public void OnPress(bool isPressed)
    {
        // While joystick "2" is already enabled further presses are ignored, so a drag in progress
        // is not restarted.
        if (EasyJoystickNGUI.Instance("2").enabled == true)
        {
            return;
        }

        if ( isPressed )
        {
            EasyJoystickNGUI.Instance("2").enabled = true;
            EasyJoystickNGUI.Instance("2").isActivated = true;

            // Collider size times world scale gives the press area in world units handed to the
            // joystick.
            Vector3 size =  Vector3.Scale(( transform.collider as BoxCollider).size, transform.lossyScale);

            UIAtlas atlas = cybeZo.TSingleton<selneRo.Project.UIScript.DynamicAtlas>.GetInstance().GetAtlas(selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["BattleDynamicAtlas"]);

            EasyJoystickNGUI.Instance("2").SetCenterPosition(JoyPos.position, size, 0, "Attack", atlas);
            EasyJoystickNGUI.Instance("2").On_TouchStart(_lastGesture);
            EasyJoystickNGUI.Instance("2").On_TouchDown(_lastGesture);
        }
    }

    public static void On_TouchDown(Gesture gesture)
    {
        // Touches already owned by joysticks "0" or "1" are not recorded, so OnPress replays only
        // a free finger; the field is static and shared by all instances.
        if (EasyJoystickNGUI.Instance("0").joystickIndex != gesture.fingerIndex && EasyJoystickNGUI.Instance("1").joystickIndex != gesture.fingerIndex)
        {
            _lastGesture = gesture;
        }
    }

  
    
    void OnDestroy()
    {

        _lastGesture = null;
    }
}
