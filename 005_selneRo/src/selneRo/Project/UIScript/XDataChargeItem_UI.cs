/*
 * Groups the widgets of a purchase entry into two content layouts, two kinds of buy button, price
 * and background parts, and a chocolate tag with a count. In Awake it binds its GameObject to the
 * shared CodeUpdateManager, keyed by GetType().Name.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataChargeItem_UI : MonoBehaviour
    {
        /// <summary>
        /// First layout: product icon, two diamond displays, price, buy limit and recommend marker.
        /// </summary>
        public GameObject objContent1;
        public UISprite sprProductIcon;
        public GameObject objDiamondRoot1;
        public UILabel lbDiamond1;
        public GameObject objDiamondRoot2;
        public UILabel lbDiamond2_Num;
        public UILabel lbDiamond2_AddNum;
        public UILabel lbPrice;
        public UILabel lbBuyLimit;
        public GameObject objRecommend;

        /// <summary>
        /// Second layout: card icon, card description and day label.
        /// </summary>
        public GameObject objContent2;
        public UITexture sprCardIcon;
        public UILabel lbCardDesc;
        public UILabel lbDayWord;

        /// <summary>
        /// objRmbBuyButton and objGameMoneyBuyButton are separate buttons, each with its own price
        /// label below.
        /// </summary>
        public GameObject objRmbBuyButton;
        public GameObject objGameMoneyBuyButton;

        public UISprite sprPriceIcon;
        public UILabel lbRmbPrice;
        public UILabel lbMoneyPrice;

        public UISprite sprBg;
        public GameObject chocolateTag;
        public UILabel chocolateCount;

        private void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
        }
    }
}
