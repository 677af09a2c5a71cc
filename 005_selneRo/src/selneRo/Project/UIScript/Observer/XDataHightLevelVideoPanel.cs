/*
 * Holds flags, a video grid and item prefab, a scroll panel and view, a loading animation and a
 * refresh sprite for a video list panel. Awake registers it with CodeUpdateManager using
 * GetType().Name, which here is XDataHightLevelVideoPanel without its namespace.
 */
using UnityEngine;

namespace selneRo.Project.UIScript.Observer
{
    public class XDataHightLevelVideoPanel : MonoBehaviour
    {
        public GameObject obj_AlreadyFlag;

        public GameObject obj_CurrentFlag;

        public UIGrid table_VideoTableRoot;

        public GameObject obj_VideoItemPrefab;

        public UIPanel ScorViewPanel;

        public GameObject obj_LoadingAnimation;

        public UIScrollView m_UIScrollView;

        public UISprite m_Refresh;

        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }
    }
}
