/*
 * Forwards drag deltas received by this widget to the free-moving camera controller.
 */
using UnityEngine;
using selneRo.Project.UIScript;

public class ReliveCDMoveCamera : MonoBehaviour
{
    void Awake ()
    {
	}
	
	void OnDrag (Vector2 delta) 
    {
        FreeMoveCameraController.Instance.Drag_Move_Camera(delta);
	}
}
