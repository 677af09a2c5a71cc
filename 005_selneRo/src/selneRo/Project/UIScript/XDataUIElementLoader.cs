/*
 * Holds a load path string set in the Inspector; Awake binds its GameObject to CodeUpdateManager
 * by type name, Start empty.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataUIElementLoader : MonoBehaviour {

        public string loadPath = string.Empty;

        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
        }
        
        // Use this for initialization
         void Start () {
	
        }
    }
}
