/*
 * Shows one price entry: a current price label, optional old-price labels and a currency icon.
 * Awake copies the widget references and item type from an XDataBasePriceItem on the same object.
 * ShowPrice then writes the label texts. It calls SetPriceType only when the currency differs from
 * the stored priceParam, so the icon sprite changes only on a type change.
 */
using UnityEngine;
using System;

public class BasePriceItem : MonoBehaviour
{
    private BasePriceItemType mType;
    private UILabel mPriceLb;
    private UILabel[] mOldPricesLb;
    private GameObject mBtn;
    private UISprite mPriceIcon;
    public struct PriceParam
    {
        public BasePriceType type;
        public int price;
        public int[] oldPrices;

        /// <summary>
        /// Old prices are copied into a new array, so later edits to the caller's array do not
        /// reach the struct. A null array stays null. Calling with no old prices through params
        /// gives an empty array, not null.
        /// </summary>
        public PriceParam(BasePriceType type, int price, params int[] oldPrices)
        {
            this.type = type;
            this.price = price;
            if (oldPrices == null)
            {
                this.oldPrices = null;
            }
            else
            {
                int len = oldPrices.Length;
                this.oldPrices = new int[len];
                System.Array.Copy(oldPrices, this.oldPrices, len);
            }
        }
    }

    public BasePriceItemType itemType
    {
        get
        {
            return mType;
        }
    }

    public PriceParam priceParam { get; private set; }

    private void Awake()
    {
        XDataBasePriceItem xData = GetComponent<XDataBasePriceItem>();
        if (xData != null)
        {
            // The script's enabled flag mirrors the data component's, so a disabled data component
            // leaves this script disabled too.
            enabled = xData.enabled;
            mType = xData.itemType;
            mPriceLb = xData.price;
            mOldPricesLb = xData.oldPrices;
            mBtn = xData.btn;
            mPriceIcon = xData.priceIcon;
        }
    }

    public void ShowPrice(PriceParam price)
    {
        // The check is against the previous priceParam, so the icon is refreshed only when the
        // currency changes. On the first call the comparison is against the default struct.
        if (priceParam.type != price.type)
        {
            SetPriceType(price.type);
        }

        priceParam = price;

        if (mPriceLb != null)
        {
            mPriceLb.text = price.price.ToString();
        }

        if (price.oldPrices != null && mOldPricesLb != null)
        {
            // Old prices beyond the number of labels are dropped, and null labels are skipped. For
            // example, three old prices with two labels fill only the first two labels.
            for (int pricesIdx = 0; pricesIdx < price.oldPrices.Length; ++pricesIdx)
            {
                if (pricesIdx >= mOldPricesLb.Length)
                {
                    break;
                }

                if (mOldPricesLb[pricesIdx] != null)
                {
                    mOldPricesLb[pricesIdx].text = price.oldPrices[pricesIdx].ToString();
                }
            }
        }
    }

    public const string coinIcon = "Icon_coin";
    public const string diamondIcon = "Icon_crystal";
    public const string crystalIcon="Icon_NewCrystal";
    public const string employerIcon = "Icon_FFF1";
    
    public void SetPriceType(BasePriceType type)
    {
        // A type not listed here, or a missing icon sprite, leaves the current sprite name
        // unchanged.
        switch (type)
        {
            case BasePriceType.BPT_COIN:
                {
                    if (mPriceIcon)
                    {
                        mPriceIcon.spriteName = coinIcon;
                    }
                }
                
                break;
            case BasePriceType.BPT_DRAMOND:
                {
                    if (mPriceIcon)
                    {
                        mPriceIcon.spriteName = diamondIcon;
                    }
                }
                
                break;
            case BasePriceType.BPT_DRAGONCRYSTAL:
                {
                    if (mPriceIcon)
                    {
                        mPriceIcon.spriteName = crystalIcon;
                    }
                }

                break;
        }
    }
}
