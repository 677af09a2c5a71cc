/*
 * On Awake, copies settings from a sibling XDataViewportInit when there is one. It then gives the
 * UIViewport its corners and, as source camera, the first camera found on the NGUI layer, and
 * disables the viewport when it ends up with no source camera.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts;

namespace selneRo.Project.UIScript
{
    public class ViewportInit : MonoBehaviour
    {
        public UIViewport viewport;
        public Transform topLeft;
        public Transform bottomRight;

        void Awake()
        {
            XDataViewportInit data = GetComponent<XDataViewportInit>();
            if (data != null)
            {
                enabled = data.enabled;
                viewport = data.viewport;
                topLeft = data.topLeft;
                bottomRight = data.bottomRight;
            }
            if (viewport != null)
            {
                viewport.topLeft = topLeft;
                viewport.bottomRight = bottomRight;
                // Camera.allCameras lists only enabled cameras, so a disabled NGUI camera is not
                // picked.
                Camera[] cameras = Camera.allCameras;
                if (cameras != null)
                {
                    for (int i = 0; i < cameras.Length; i++)
                    {
                        if (cameras[i].gameObject.layer == LayerMask.NameToLayer("NGUI"))
                        {
                            viewport.sourceCamera = cameras[i];
                            break;
                        }
                    }
                }
                // If no camera matches, a source camera set earlier is kept, and the viewport
                // stays enabled.
                if (null == viewport.sourceCamera)
                {
                    viewport.enabled = false;
                }
            }
        }
    }

}
