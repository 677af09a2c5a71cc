/*
 * Adds a highlight object to XDataUIItemHighLight; its own Awake binds it under the name
 * XDataNormalHighLight.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class XDataNormalHighLight : XDataUIItemHighLight
    {
        public GameObject highLight;

        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
        }

        void Start()
        {

        }
    }
}
