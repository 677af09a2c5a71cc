/*
 * Turns touches on a minimap area into camera moves or a movement joystick during battle. The
 * OnPress and OnDrag callbacks do nothing until the battle has started. In observer mode, pressing
 * or dragging converts the pointer position through the minimap's local space into a world point
 * and moves the free camera there. Otherwise a press shows the movement joystick centred on this
 * object. Any release relocks the camera, disables that joystick if the current type is Move and
 * raises JOYSTICK_SHOW with false.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.UIScript;

public class MiniMap_Move : MonoBehaviour
{
    bool IsMoveMapState;

    void OnDrag(Vector2 dir)
    {
        if (LevelInfoManager.GetInstance().m_BattleStarted.Value)
        {
            if (LevelInfoManager.GetInstance().m_bObserverMode)
            {
                if (MiniMap_3v3.Instance == null)
                {
                    return;
                }

                // The pointer goes from screen to UI world space through the UI camera, then into
                // the map root's local space, which is the space ConvertMiniMapToWorld is given.
                Vector3 mousePos = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition);
                Vector3 localPos = MiniMap_3v3.Instance.MapRoot().transform.InverseTransformPoint(mousePos);
                Vector3 targetPos = MiniMap_3v3.Instance.ConvertMiniMapToWorld(localPos);

                selneRo.Project.UIScript.FreeMoveCameraController.Instance.SetCameraPosition(targetPos);
            }
        }
    }

    void OnPressPos(Vector2 pos)
    {
    }

    void OnPress(bool b)
    {
        if (LevelInfoManager.GetInstance().m_BattleStarted.Value)
        {
            // Release handling runs in observer and normal mode alike.
            if (!b) // release
            {
                selneRo.Project.UIScript.FreeMoveCameraController.Instance.OnLockCamera();
                if (selneRo.Project.UIScript.JoystickListener.CurrentJoyStickType == selneRo.Project.UIScript.JoystickListener.JoyStickType.Move)
                {
                    EasyJoystickNGUI.Instance("2").enabled = false;
                }
                
                LevelEventManager.GetInstance().RaiseEvent((LevelEventDefine)LevelEventID.JOYSTICK_SHOW, false, null);
            }
            else
            {
                if (LevelInfoManager.GetInstance().m_bObserverMode)
                {
                    if (MiniMap_3v3.Instance == null)
                    {
                        return;
                    }

                    Vector3 mousePos = UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition);
                    Vector3 localPos = MiniMap_3v3.Instance.MapRoot().transform.InverseTransformPoint(mousePos);
                    Vector3 targetPos = MiniMap_3v3.Instance.ConvertMiniMapToWorld(localPos);

                    selneRo.Project.UIScript.FreeMoveCameraController.Instance.SetCameraPosition(targetPos);
                }
                else
                {
                    // Skipped when joystick "2" is already enabled, so repeated presses neither
                    // recentre it nor raise the show event again.
                    if (!EasyJoystickNGUI.Instance("2").enabled)
                    {
                        selneRo.Project.UIScript.JoystickListener.CurrentJoyStickType = selneRo.Project.UIScript.JoystickListener.JoyStickType.Move;
                        _ShowJoyDial();
                        LevelEventManager.GetInstance().RaiseEvent((LevelEventDefine)LevelEventID.JOYSTICK_SHOW, true, null);
                    }
                }
            }
        }
    }

    void _ShowJoyDial()
    {
        EasyJoystickNGUI.Instance("2").enabled = true;
        EasyJoystickNGUI.Instance("2").isActivated = true;

        // World-space size of the box collider: its local size scaled component-wise by the
        // object's lossy scale. For example, size (200, 100, 1) at lossy scale (0.5, 0.5, 1) gives
        // (100, 50, 1). A BoxCollider must be present on this object.
        Vector3 scale = Vector3.Scale((transform.collider as BoxCollider).size, transform.lossyScale);
        
        UIAtlas Atlas = DynamicAtlas.GetInstance().GetAtlas(UIPrefabManager.UIDefine["BattleDynamicAtlas"]);
        EasyJoystickNGUI.Instance("2").SetCenterPosition(transform.position, scale, 0, "Icon_Battle_Joystick", Atlas, 0.1f);
    }
}
