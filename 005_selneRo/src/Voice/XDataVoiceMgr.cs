/*
 * On Awake, passes its runtime type name and GameObject to the CodeUpdateManager singleton's bind,
 * and does nothing else.
 */
using UnityEngine;

namespace Voice
{
    public class XDataVoiceMgr : MonoBehaviour
    {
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
