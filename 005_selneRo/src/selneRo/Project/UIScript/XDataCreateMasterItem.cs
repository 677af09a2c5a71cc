/*
 * Holds a user texture and a highlight object for an entry, and binds its GameObject to
 * CodeUpdateManager on Awake, keyed by runtime type name.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataCreateMasterItem : MonoBehaviour
    {
        public UITexture userTexture;
        public GameObject highLight;

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }

        void Start()
        {
        }
    }
}
