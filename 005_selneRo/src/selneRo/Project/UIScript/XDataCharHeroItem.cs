/*
 * Holds a hero icon texture and a HightLight object in the selneRo.Project.UIScript namespace.
 * Awake passes its class name and GameObject to CodeUpdateManager.bind, and Start is empty.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class XDataCharHeroItem : MonoBehaviour
    {
        public UITexture HeroIcon;
        public GameObject HightLight;

        private void Awake()
        {
			SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
        }

        private void Start()
        {
           
        }
    }
}
