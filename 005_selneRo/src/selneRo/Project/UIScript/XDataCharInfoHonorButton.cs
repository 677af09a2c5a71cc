/*
 * Honor button with grid, icon, star objects and a level progress sprite; Awake binds its
 * GameObject to CodeUpdateManager by type name.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataCharInfoHonorButton : MonoBehaviour
    {
        public UIGrid m_Grid;
        public UITexture m_Icon;
        public GameObject[] m_Star;
        public UISprite m_LvProgress;
        
        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
        }
    }
}
