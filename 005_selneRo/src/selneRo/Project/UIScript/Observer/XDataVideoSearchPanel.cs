/*
 * Holds the search panel's back and search buttons, the hero icon and video item prefabs and
 * grids, the search-menu and video-list panels, flags, the player-name input, the hero-name label,
 * the scroll panel and view, and the loading animation. Awake binds the GameObject to
 * CodeUpdateManager under the simple type name.
 */
using UnityEngine;
using selneRo.Project.UIScript.Observer;

namespace selneRo.Project.UIScript.Observer
{
    public class XDataVideoSearchPanel : MonoBehaviour
    {
        public GameObject obj_BackButton;
        public GameObject obj_BackSearchPanelButton;

        public GameObject obj_SearchButton;

        public GameObject obj_HeroIconPrefab;

        public UIGrid obj_VideoTableRoot;

        public GameObject obj_VideoItemPrefab;

        public GameObject obj_SearchmenuPanel;

        public GameObject obj_VideoListpanel;

        public GameObject obj_AlreadyFlag;

        public GameObject obj_CurrentFlag;

        public UIGrid obj_HeroIconGrid;

        public UIInput input_PlayerNameUIInput;

        public UILabel lab_HeroNameUIlabel;

        public UIPanel ScorViewPanel;

        public GameObject obj_LoadingAnimation;

        public UIScrollView m_UIScrollView;

        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }
    }
}
