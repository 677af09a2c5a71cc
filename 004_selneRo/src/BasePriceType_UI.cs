/*
 * Shows a price in one of several pre-built layouts, chosen by how many old prices there are:
 * none, one or two. Awake reads the price type and candidate item objects from an
 * XDataBasePriceType_UI and sizes the mItems cache. ShowPrice picks the layout, and SetPrice then
 * takes one of two paths. It fills a cached BasePriceItem at once, or it stores the parameter and
 * starts DelaySetPrice. DelaySetPrice activates the matching object, waits to the end of the
 * frame, caches its BasePriceItem and shows the stored price. SetPriceItemState then hides every
 * other layout, and SetPriceType affects only later calls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BasePriceType_UI : MonoBehaviour
{

    private BasePriceType mPriceType;
    private GameObject[] mPriceItems;
    private BasePriceItem[] mItems;
    private GameObject[] mItemBtns;

    private BasePriceItem.PriceParam mPriceParam;
    private int[] mOldPrices;
    /// <summary>
    /// Starts equal to the configured type and is the currency put into every new PriceParam.
    /// SetPriceType overrides it.
    /// </summary>
    private BasePriceType mParamPriceType;

    public BasePriceType priceType
    {
        get
        {
            return mPriceType;
        }
    }

    public BasePriceItem.PriceParam priceParam
    {
        get
        {
            return mPriceParam;
        }

        private set
        {
            mPriceParam = value;
        }
    }

    public GameObject[] items
    {
        get
        {
            return mPriceItems;
        }
    }

    private void Awake()
    {
        XDataBasePriceType_UI xData = GetComponent<XDataBasePriceType_UI>();
        if (xData != null)
        {
            enabled = xData.enabled;
            mPriceType = xData.priceType;
            mPriceItems = xData.priceItems;
        }
        Init();
    }

    void Init()
    {
        if (mPriceItems != null)
        {
            int len = mPriceItems.Length;
            // One slot per configured item, but all stay null until DelaySetPrice fills slot i. So
            // GetItemByItemType misses on the first ShowPrice for each layout, and that call goes
            // through the coroutine.
            mItems = new BasePriceItem[len];
        }
        mParamPriceType = priceType;
    }

    public void ShowPrice(int price, int[] oldPrices)
    {
        BasePriceItemType type = BasePriceItemType.BPIT_PRICE;
        // Visibility depends on price when there are no old prices, and on the first old price
        // otherwise. For example, price 50 with old prices {80} is shown because 80 is in range,
        // even if 50 alone would decide the same.
        if (oldPrices == null || oldPrices.Length == 0)
        {
            UITools.SetActive(gameObject, price > 0 && price < BasePriceDisplay.MAX_INVALID_PRICE);
            type = BasePriceItemType.BPIT_PRICE;
            SetPrice(type, price, null);
        }
        else
        {
            UITools.SetActive(gameObject, oldPrices[0] > 0 && oldPrices[0] < BasePriceDisplay.MAX_INVALID_PRICE);
            // With three or more old prices no layout is filled and type stays BPIT_PRICE.
            // SetPriceItemState then leaves only the plain price layout untouched.
            if (oldPrices.Length == 1)
            {
                type = BasePriceItemType.BPIT_ONE_OLDPRICE;
                SetPrice(type, price, oldPrices);
            }
            else if (oldPrices.Length == 2)
            {
                type = BasePriceItemType.BPIT_TWO_OLDPRICE;
                SetPrice(type, price, oldPrices);
            }
        }

        SetPriceItemState(type);
    }

    private void SetPrice(BasePriceItemType type, int price, params int[] oldPrices)
    {
        var item = GetItemByItemType(type);
        var param = new BasePriceItem.PriceParam(mParamPriceType, price, oldPrices);
        if (item != null)
        {
            // An out-of-range price does not hide a cached item on this path; it only skips
            // activating it before the labels are written.
            if (price > 0 && price < BasePriceDisplay.MAX_INVALID_PRICE)
            {
                UITools.SetActive(item.gameObject, true);
            }
            item.ShowPrice(param);
        }
        else
        {
            // The parameter is stored so the coroutine reads the latest value after its wait. If
            // ShowPrice runs again before then, the newer parameter is the one shown.
            priceParam = param;

            // Unity cannot start a coroutine on an inactive object, so nothing is scheduled here.
            // This also covers the case where ShowPrice just deactivated the object for an invalid
            // price.
            if (gameObject.activeSelf)
            {
                // The coroutine is started by name, so the method must stay named DelaySetPrice.
                StartCoroutine("DelaySetPrice", type);
            }
        }
    }

    private IEnumerator DelaySetPrice(BasePriceItemType type)
    {
        if (mPriceItems != null)
        {
            int i = 0;
            for (; i < mPriceItems.Length; ++i)
            {
                if (mPriceItems[i] != null)
                {
                    var xItem = mPriceItems[i].GetComponent<XDataBasePriceItem>();
                    if (xItem != null && xItem.itemType == type)
                    {
                        // The matching object is activated before the wait, so on its first
                        // activation BasePriceItem.Awake runs and loads its widget references
                        // before ShowPrice uses them.
                        UITools.SetActive(xItem.gameObject, true);
                        break;
                    }
                }
            }

            yield return new WaitForEndOfFrame();
            // When no object matched, i equals the array length and nothing is shown.
            if (i < mPriceItems.Length)
            {
                var item = mPriceItems[i].GetComponent<BasePriceItem>();
                if (item != null)
                {
                    if (i < mItems.Length)
                    {
                        mItems[i] = item;
                    }
                    var param = priceParam;
                    // An out-of-range price hides the item, but its labels are still written.
                    if (param.price <= 0 || priceParam.price >= BasePriceDisplay.MAX_INVALID_PRICE)
                    {
                        UITools.SetActive(item.gameObject, false);
                    }
                    item.ShowPrice(priceParam);
                }
            }
        }
    }

    private void SetPriceItemState(BasePriceItemType validItemType)
    {
        if (mPriceItems != null)
        {
            for (int i = 0; i < mPriceItems.Length; ++i)
            {
                if (mPriceItems[i] != null)
                {
                    var xItem = mPriceItems[i].GetComponent<XDataBasePriceItem>();
                    // Objects without XDataBasePriceItem are left alone, and the valid layout is
                    // neither shown nor hidden here.
                    if (xItem != null && xItem.itemType != validItemType)
                    {
                        UITools.SetActive(xItem.gameObject, false);
                    }
                }
            }
        }
    }

    public void SetPriceType(BasePriceType type)
    {
        mParamPriceType = type;
    }

    public BasePriceItem GetItemByItemType(BasePriceItemType type)
    {
        if (mItems != null)
        {
            for (int i = 0; i < mItems.Length; ++i)
            {
                if (mItems[i] != null && mItems[i].itemType == type)
                {
                    return mItems[i];
                }
            }
        }

        return null;
    }

    public GameObject[] GetItemBtns()
    {
        // Buttons are collected once and then cached, so later changes to the items are not picked
        // up. An entry stays null when its object or data component is missing, and the result is
        // null when there are no items.
        if (mItemBtns != null)
        {
            return mItemBtns;
        }

        if (mPriceItems != null)
        {
            mItemBtns = new GameObject[mPriceItems.Length];
            for (int i = 0; i < mPriceItems.Length; ++i)
            {
                if (mPriceItems[i] != null)
                {
                    var xItem = mPriceItems[i].GetComponent<XDataBasePriceItem>();
                    if (xItem != null)
                    {
                        mItemBtns[i] = xItem.btn;
                    }
                }
            }
        }

        return mItemBtns;
    }

    public GameObject GetItemGameObject(BasePriceItemType type)
    {
        if (mPriceItems != null)
        {
            for (int i = 0; i < mPriceItems.Length; ++i)
            {
                if (mPriceItems[i] != null)
                {
                    var xItem = mPriceItems[i].GetComponent<XDataBasePriceItem>();
                    if (xItem != null && xItem.itemType == type)
                    {
                        return mPriceItems[i];
                    }
                }
            }
        }

        return null;
    }
}
