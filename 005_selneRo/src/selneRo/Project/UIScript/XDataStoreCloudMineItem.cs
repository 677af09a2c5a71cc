/*
 * Holds an icon, an item root, two name labels and a centered name, plus buy count, period and
 * status labels. Awake binds its GameObject to CodeUpdateManager.
 */
using selneRo;
using UnityEngine;

namespace selneRo.Project.UIScript
{
    public class XDataStoreCloudMineItem : XDataNGUIBasePanel
    {
        public UITexture Icon;
        public GameObject ItemRoot;
        public UILabel Name1;
        public UILabel Name2;
        public UILabel CenterName;
        public UILabel BuyNum;
        public UILabel Period;
        public UILabel Status;
        
        // Use this for initialization
        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
        }
    }
}
