/*
 * Holds a hero icon, an IsChoose object and an integer CurrentHeroID. Awake passes its class name
 * and GameObject to CodeUpdateManager.bind, and Start is empty.
 */
using UnityEngine;


namespace selneRo.Project.UIScript
{
    public class XDataUserHeroItem : MonoBehaviour
    {
        public UITexture HeroIcon;
        public GameObject IsChoose;

        /// <summary>
        /// Defaults to 0 until it is set in the Inspector or by other code.
        /// </summary>
        public int CurrentHeroID = 0;

        private void Awake()
        {
			SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
        }

        private void Start()
        {
           
        }
    }
}
