/*
 * Controls the single camera used to show weapon models in the UI. Create loads the prefab under
 * "UI Root (2D)" unless an instance already exists, and the prefab's Awake records the instance.
 * Awake also points the viewport on the "Camera_Weapon" child at the first camera on the NGUI
 * layer. SetViewParam then sets the viewport's corners and moves it onto the view area.
 */
using UnityEngine;


namespace selneRo.Project.UIScript {
    /// <summary>
    /// 武器展示显示相机控制
    /// </summary>
    public class WeaponViewCamera : MonoBehaviour {
        private static WeaponViewCamera instance;
        public static WeaponViewCamera Instance { get { return instance; } }

        private UIViewport mWeaponViewport;

        void Awake() {
            // The most recent Awake wins, and Create checks this field so that it does not add a
            // second copy.
            instance = this;

            InitCamera();
        }

        private void InitCamera() {

            Transform tmp = transform.Find("Camera_Weapon");
            if(null == tmp)
                return;
            mWeaponViewport = tmp.GetComponent<UIViewport>();

            if(null == mWeaponViewport)
                return;

            Camera[] cams = Camera.allCameras;
            if(cams == null)
                return;

            for(int i = 0; i < cams.Length; ++i) {
                // The first camera on the NGUI layer, in Camera.allCameras order, becomes the
                // source; with none found, sourceCamera is left as it was.
                if(cams[i].gameObject.layer == LayerMask.NameToLayer("NGUI")) {
                    mWeaponViewport.sourceCamera = cams[i];
                    break;
                }
            }
        }

        public static void Create() {
            if(null != instance) {
                return;
            }

            GameObject uiRoot = GameObject.Find("UI Root (2D)");

            if(null == uiRoot)
                return;

            NGUITools.AddChild(uiRoot, (GameObject)cybeZo.FS.LoadUI("UIPrefab/MainInterface/Store/WeaponViewCamera", typeof(GameObject)));
        }

        public void SetViewParam(Transform topLeft, Transform bottomRight, Transform viewArea) {
            // If any of the three transforms is missing or destroyed, the viewport is left
            // unchanged.
            if(!topLeft || !bottomRight || !viewArea)
                return;
            if(mWeaponViewport != null) {
                mWeaponViewport.topLeft = topLeft;
                mWeaponViewport.bottomRight = bottomRight;

                mWeaponViewport.transform.position = viewArea.position;
            }
        }
    }
}
