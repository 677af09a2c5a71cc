/*
 * Holds period, name and buy-count labels and binds its GameObject to CodeUpdateManager in Awake.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataStoreCloudAwardItem : XDataNGUIBasePanel
    {
        public UILabel Period;
        public UILabel Name;
        public UILabel BuyNum;
        
        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
        }
    }
}
