/*
 * Holds a step grid, a league item table, a loading animation, a scroll view and a step panel, and
 * binds them to CodeUpdateManager under the type name in Awake.
 */
using UnityEngine;
using selneRo.Project.UIScript.Observer;

namespace selneRo.Project.UIScript.Observer
{
    public class  XDataVideoLeaguePanel : MonoBehaviour
    {
        public UIGrid obj_TourmentStepItemRoot;

        public UITable obj_VideoLeagueItemRoot;

        public GameObject obj_LoadingAnimation;

        public UIScrollView m_UIScrollView;

        public UIPanel m_TourmentStepPanel;

        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }


    }
}
