/*
 * Holds the search and MVP flags, hero icon texture and select mask, and registers them with
 * CodeUpdateManager in Awake under the simple type name, without its namespace.
 */
using UnityEngine;
using selneRo.Project.UIScript.Observer;

namespace selneRo.Project.UIScript.Observer
{
    public class XDataVideoHeroIcon : MonoBehaviour
    {
        public GameObject obj_SearchFlag;

        public GameObject obj_MVPFlag;

        public UITexture  m_HeroIcon;

        public GameObject m_SelectHeroMask;

        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }
    }

}
