/*
 * Defines two components: an item with no fields, and a panel holding its root object. Each binds
 * its GameObject to CodeUpdateManager under its own type name in Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript.Observer
{
    public class XDataVideoInterActionItem : MonoBehaviour
    {


        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }
    }

    public class XDataVideoInterActionPanel : MonoBehaviour
    {
        public GameObject VideoInterActionRoot;

        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }
    }
}
