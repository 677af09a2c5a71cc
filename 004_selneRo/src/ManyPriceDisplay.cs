/*
 * Shows one or more prices, each in a slot object whose BasePriceType_UI is bound to a price type.
 * The slots are collected one frame after Awake. A ShowPrice call made before then activates the
 * object and waits for that collection to finish. Every requested price is stored in mPriceDict
 * first, so a delayed display reads the latest value for its type. A type with no slot yet takes
 * the first slot still marked Invaild, and that slot keeps the type afterwards.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ManyPriceDisplay : BasePriceDisplay
{
    private GameObject mRoot;
    private GameObject[] mPrices;

    /// <summary>
    /// Filled by DelayInit in the same order as mPrices. An entry stays null when its object is
    /// null or has no BasePriceType_UI.
    /// </summary>
    private BasePriceType_UI[] mPriceTypes;
    /// <summary>
    /// False until DelayInit has filled mPriceTypes. ShowPrice uses it to choose between showing
    /// the price now or later.
    /// </summary>
    private bool mIsInitFinished;
    /// <summary>
    /// Holds the last price requested for each type, replacing any earlier value.
    /// </summary>
    private Dictionary<BasePriceType, BasePriceItem.PriceParam> mPriceDict = new Dictionary<BasePriceType, BasePriceItem.PriceParam>();

    void Awake()
    {
        XDataManyPriceDisplay data = GetComponent<XDataManyPriceDisplay>();
        if (data != null)
        {
            this.enabled = data.enabled;
            mRoot = data.root;
            mPrices = data.priceType;
        }
        Init();
    }

    void Init()
    {
        Init(mRoot);
        // A coroutine can only start on an active object. An inactive object stays uninitialised
        // here until ShowPrice activates it.
        if (gameObject.activeSelf)
            StartCoroutine("DelayInit");
    }
    IEnumerator DelayInit()
    {
        // Slot components are read at the end of the frame, not in Awake.
        yield return new WaitForEndOfFrame();
        if (mPrices != null)
        {
            mPriceTypes = new BasePriceType_UI[mPrices.Length];
            for (int i = 0; i < mPrices.Length; ++i)
            {
                if (mPrices[i] != null)
                {
                    BasePriceType_UI typeUI = mPrices[i].GetComponent<BasePriceType_UI>();
                    if (typeUI != null)
                        mPriceTypes[i] = typeUI;
                }
            }
        }
        mIsInitFinished = true;
    }

    public void ShowPrice(BasePriceType priceType, uint price, params int[] oldPrices)
    {
        // The uint is cast to int in the default unchecked context, so values above int.MaxValue
        // turn negative.
        ShowPrice(priceType, (int)price, oldPrices);
    }

    public void ShowPrice(BasePriceType priceType, int price, params int[] oldPrices)
    {
        BasePriceItem.PriceParam param = new BasePriceItem.PriceParam(priceType, price, oldPrices);
        // The value is stored before any display, so that DelayShowPrice can read it back after
        // waiting.
        UpdatePriceDict(priceType, param);

        if (mIsInitFinished)
            ShowTypePrice(priceType, price, oldPrices);
        else
        {
            // Activating the object first is required, because StartCoroutine needs an active
            // object.
            gameObject.SetActive(true);
            StartCoroutine("DelayShowPrice", priceType);
        }

        Reposition();
        if (gameObject.activeSelf)
            StartCoroutine("DelayFreshUI");
    }

    IEnumerator DelayShowPrice(BasePriceType priceType)
    {
        gameObject.SetActive(true);
        // Runs DelayInit again and waits for it to rebuild mPriceTypes, then reads the stored
        // value. If the type was requested several times meanwhile, only the latest value is
        // shown.
        yield return StartCoroutine("DelayInit");
        BasePriceItem.PriceParam param = GetPriceParam(priceType);
        ShowTypePrice(priceType, param.price, param.oldPrices);
    }

    void ShowTypePrice(BasePriceType priceType, int price, int[] oldPrices)
    {
        BasePriceType_UI typeUI = GetPriceTypeUI(priceType);
        if (typeUI != null)
        {
            // Only a free slot is bound to the new type. For example, with slots [Gold, Invaild],
            // a Diamond price binds slot 1, and later lookups find it by exact match.
            if (typeUI.priceType != priceType && typeUI.priceType == BasePriceType.Invaild)
                typeUI.SetPriceType(priceType);
            AddOnClickListener(typeUI.GetItemBtns(), priceType);
            typeUI.ShowPrice(price, oldPrices);
        }
    }

    public void SetPriceTypeState(BasePriceType type, float btnAlpha, bool btnAnimEnable)
    {
        BasePriceType_UI typeUI = GetPriceTypeUI(type);
        if (typeUI != null)
        {
            GameObject[] items = typeUI.items;
            if (items != null)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    if (items[i] != null && items[i].activeSelf)
                    {
                        SetState(items[i], btnAlpha);
                        UIButtonAnimation uba = items[i].GetComponent<UIButtonAnimation>();
                        if (uba != null)
                            uba.enabled = btnAnimEnable;
                    }
                }
            }
        }
        else
        {
            // If there is no slot yet, such as during initialisation, this is tried once more
            // after 0.05 s. After that, the request is dropped.
            if (gameObject.activeSelf)
                StartCoroutine(DelaySetPriceTypeState(type, btnAlpha, btnAnimEnable));
        }
    }

    IEnumerator DelaySetPriceTypeState(BasePriceType type, float btnAlpha, bool btnAnimEnable)
    {
        yield return new WaitForSeconds(0.05f);
        BasePriceType_UI typeUI = GetPriceTypeUI(type);
        if (typeUI != null)
        {
            GameObject[] items = typeUI.items;
            if (items != null)
            {
                for (int i = 0; i < items.Length; i++)
                {
                    if (items[i] != null && items[i].activeSelf)
                    {
                        SetState(items[i], btnAlpha);
                        UIButtonAnimation uba = items[i].GetComponent<UIButtonAnimation>();
                        if (uba != null)
                            uba.enabled = btnAnimEnable;
                    }
                }
            }
        }
    }

    void UpdatePriceDict(BasePriceType priceType, BasePriceItem.PriceParam param)
    {
        if (!mPriceDict.ContainsKey(priceType))
            mPriceDict.Add(priceType, param);
        else
            mPriceDict[priceType] = (param);
    }

    IEnumerator DelayFreshUI()
    {
        yield return new WaitForSeconds(0.1f);
        UIHelper.FreshUI(transform);
    }

    /// <summary>
    /// An exact type match is searched for first, then the first free (Invaild) slot. Returns null
    /// before DelayInit has run or when every slot is bound to another type.
    /// </summary>
    public BasePriceType_UI GetPriceTypeUI(BasePriceType priceType)
    {
        if (mPriceTypes != null)
        {
            for (int i = 0; i < mPriceTypes.Length; ++i)
            {
                if (mPriceTypes[i] != null && mPriceTypes[i].priceType == priceType)
                    return mPriceTypes[i];
            }

            for (int i = 0; i < mPriceTypes.Length; ++i)
            {
                if (mPriceTypes[i] != null && mPriceTypes[i].priceType == BasePriceType.Invaild)
                    return mPriceTypes[i];
            }
        }
        return null;
    }

    BasePriceItem.PriceParam GetPriceParam(BasePriceType type)
    {
        if (mPriceDict.ContainsKey(type))
            return mPriceDict[type];

        // An unknown type gives price -1 and no old prices.
        return new BasePriceItem.PriceParam(type, -1, null);
    }

}
