/*
 * Holds one root object for each team size (1v1, 2v2, 3v3 and 5v5) and binds its GameObject on
 * Awake.
 */
namespace selneRo.Project.UIScript
{
    using UnityEngine;

    public class XDataPlayerNumDisplay : MonoBehaviour
    {
        public GameObject obj1v1Root;
        public GameObject obj2v2Root;
        public GameObject obj3v3Root;
        public GameObject obj5v5Root;

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, base.gameObject);
        }
    }
}
