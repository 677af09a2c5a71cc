/*
 * Holds the delete button and label, flags, video grid and item prefab, scroll panel and view,
 * loading animation and refresh sprite for the local video list, and binds them to
 * CodeUpdateManager in Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript.Observer
{
    public class XDataLocalVideoPanel : MonoBehaviour
    {
        public GameObject obj_DeleteButtton;
        
        public GameObject obj_AlreadyFlag;

        public GameObject obj_CurrentFlag;

        public UIGrid table_VideoTableRoot;

        public GameObject obj_VideoItemPrefab;

        public UIPanel ScorViewPanel;

        public UILabel DeleteUIlabel;

        public GameObject obj_LoadingAnimation;

        public UIScrollView m_UIScrollView;

        public UISprite m_Refresh;

        void Awake()
        {
            // GetType().Name yields XDataLocalVideoPanel, without the
            // selneRo.Project.UIScript.Observer namespace.
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }
    }
}
