/*
 * Message display with an item root Transform and a loading image object; Awake binds its
 * GameObject to CodeUpdateManager by type name.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataChat_MessageDisplay : MonoBehaviour
    {
        public Transform itemRoot;
        public GameObject obj_Loading_Img;

        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
        }

        // Use this for initialization
        void Start()
        {

        }
    }
}
