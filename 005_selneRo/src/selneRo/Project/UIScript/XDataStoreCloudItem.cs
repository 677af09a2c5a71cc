/*
 * Holds one entry's icon, its type and two name labels, a progress bar and label, the unit price,
 * three state objects (not open, over, possessed), a price object and icon, a highlight, and
 * weapon and gem roots. Awake binds the GameObject to CodeUpdateManager.
 */
using UnityEngine;
using selneRo;
namespace selneRo.Project.UIScript
{
    public class XDataStoreCloudItem : XDataNGUIBasePanel
    {
        public UITexture ItemIcon;

        public UILabel ItemType;
        public UILabel ItemName;
        public UILabel ItemName2;

        public UISprite ProgressBar;
        public UILabel ProgressLbl;
        public UILabel UnitPrice;

        public GameObject NotOpen;
        public GameObject Over;
        public GameObject Possess;

        public GameObject PriceObj;
        public UISprite PriceIcon;

        public GameObject HighLight;

        public GameObject WeaponRoot;
        public GameObject GemRoot;

        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
        }
    }
}
