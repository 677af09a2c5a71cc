/*
 * Keeps a static reference to the camera that shows treasure items in the store, and can create
 * that camera from a UI prefab. The reference is set in the component's own Awake, so Create only
 * instantiates the prefab and relies on its Awake to register it.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using cybeZo;

namespace selneRo.Project.UIScript
{
    public class TreasureViewCamera : MonoBehaviour
    {
        static TreasureViewCamera instance;
        public static TreasureViewCamera Instance
        {
            get { return instance; }
        }

        UIViewport mTreasureViewport;
        void Awake()
        {
            // Each new instance replaces the reference, so Instance points to the one that woke
            // most recently.
            instance = this;
        }

        public static void Create()
        {
            // It creates nothing when an instance already exists, and nothing when no "UI Root
            // (2D)" object is found.
            if (instance != null) return;

            var uiRootGo = GameObject.Find("UI Root (2D)");
            if (null == uiRootGo) return;

            NGUITools.AddChild(uiRootGo, (GameObject)FS.LoadUI("UIPrefab/MainInterface/Store/TreasureCamera", typeof(GameObject)));
        }

        public void SetViewParam(Transform topLeft, Transform bottomRight, Transform viewArea)
        {
            // If any of the three transforms is missing, the call does nothing.
            if (!topLeft || !bottomRight || !viewArea) return;

            if (mTreasureViewport != null)
            {
                mTreasureViewport.topLeft = topLeft;
                mTreasureViewport.bottomRight = bottomRight;
                mTreasureViewport.transform.position = viewArea.position;
            }
        }
    }
}
