/*
 * Fills one row of the week-award message list from a single WeekTaskAwardItemData. ShowItemInfo
 * records the data, sets the ownership tag and count label from store and prop lookups, swaps the
 * award widget under mRootObj for a new prefab instance, and writes the prop name with an optional
 * day count. Awake takes widget references from an XDataWeekAwardMsgItem on the same object and
 * finds the State/Bg child, so ShowItemInfo relies on Awake having run. WeekAwardMsgPanel creates
 * these rows and feeds them through its dynamic scroll view.
 */
using UnityEngine;
using selneRo.DataManager.Others;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.GameLogic.Store;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using cybeZo;

public class WeekAwardMsgItem : MonoBehaviour
{
    public UILabel mNameLb;
    public GameObject mTag;
    public GameObject mRootObj;
    public UILabel mGemNumLb;
    /// <summary>
    /// Background child at State/Bg. InitComponent finds it, and SetState turns it on and off
    /// together with mTag.
    /// </summary>
    private GameObject mBgTag;

    private void Awake()
    {
        // When an XDataWeekAwardMsgItem is present, its serialized references replace the public
        // fields and its enabled flag is copied. Without it, the fields assigned in the inspector
        // stay as they are.
        XDataWeekAwardMsgItem xData = GetComponent<XDataWeekAwardMsgItem>();
        if (xData != null)
        {
            this.enabled = xData.enabled;
            mNameLb = xData.name;
            mRootObj = xData.root;
            mTag = xData.tag;
            mGemNumLb = xData.gemNum;
        }

        Init();
    }

    void Init()
    {
        InitComponent();
    }

    void InitComponent()
    {
        mBgTag = UITools.GetUIGameObject(transform, "State/Bg");
    }

    public void ShowItemInfo(WeekTaskAwardItemData info)
    {
        // An ItemID of zero or less leaves the row untouched, including mAwardItemData and the
        // widget already shown.
        if (info.ItemID > 0)
        {
            mAwardItemData = info;
            SetState(info.ItemID, info.num);
            ClearItem();
            // The widget always gets a count of 1; the real quantity goes to mGemNumLb in
            // SetState.
            AddAwardItem(mRootObj, info.ItemID, 1);
            ShowOtherInfo(info.ItemID, info.endTime);
        }
    }

    private void AddAwardItem(GameObject root, int itemId, int itemCount)
    {
        // Prefers the BIG prefab and falls back to MID. If neither exists, or root is null,
        // nothing is added and the cleared root stays empty.
        GameObject obj_abc = AwardManager.Instance.GetAwardPrefabByItemID(AwardItemSize.BIG, itemId);
        if (obj_abc == null)
        {
            obj_abc = AwardManager.Instance.GetAwardPrefabByItemID(AwardItemSize.MID, itemId);
        }

        if (obj_abc != null && root != null)
        {
            GameObject obj = NGUITools.AddChild(root.gameObject, obj_abc);
            if (obj != null)
            {
                obj.SetActive(true);

                BaseAward award = obj.GetComponent<BaseAward>();
                if (award != null)
                {
                    award.ShowItemInfo(itemId, itemCount);
                    award.SetShow(false);
                }
            }
        }
    }

    private void ShowOtherInfo(int itemId, int endTime)
    {
        if(itemId == 0)
        {
            if(mNameLb)
            {
                mNameLb.text = string.Empty;
            }
        }
        else
        {
            BattleProp prop = TSingleton<BattlePropManager>.GetInstance().GetData(itemId);
            if (prop != null)
            {
                if (mNameLb)
                {
                    // A day count is appended only when endTime is positive, and it is rounded up:
                    // endTime 90000 / 86400 = 1.04, which shows as 2. The suffix joins a bracketed
                    // prefix, the number and UI string 740.
                    string strDay = endTime > 0 ? "[fff183](" + Mathf.CeilToInt((((float)endTime) / (24 * 60 * 60))) + " " + UIStringHelper.GetUIStringInfo(740) + ")" : string.Empty;
                    mNameLb.text = UITools.CheckLanguageString(mNameLb, prop.Name + strDay);
                }
            }
        }
    }

    private void SetState(int itemId, int count)
    {
        // Finds the store entry whose ItemID matches; the ownership tag depends on it.
        StoreItem storeData = TSingleton<GameStoreDataManager>.GetInstance().GetDataByFunc((data) => { return data.ItemID == itemId; });

        bool isTalentStone = IsTalentStone(itemId);

        // Turned on here, then overwritten in both branches below, so its final state follows the
        // store lookup.
        UITools.SetActive(mBgTag, true);
        if (storeData != null)
        {
            // currentStore is set only on a match, so after an unmatched item it still holds the
            // entry from an earlier call.
            currentStore = storeData;
            StoreItem.BelongingType type = currentStore.Beloning;

            bool isOwn = IsOwn(type, itemId);

            // Tag and background show only when the item is permanently owned and is not a
            // talent-class prop.
            NGUITools.SetActive(mTag, isOwn && !isTalentStone);

            UITools.SetActive(mBgTag, isOwn && !isTalentStone);
        }
        else
        {
            NGUITools.SetActive(mTag, false);
            UITools.SetActive(mBgTag, false);
        }

        if (mGemNumLb)
        {
            // Counts of 1, 0 or below all display as "1"; a count of 3 displays "3".
            if (count > 1)
            {
                mGemNumLb.text = count.ToString();
            }
            else
            {
                mGemNumLb.text = "1";
            }
        }
    }

    private bool IsOwn(StoreItem.BelongingType type, int itemId)
    {
        // Ownership is decided entirely by TimeLimitItemMgr.IsPermanentItem for the store entry's
        // belonging type.
        return TSingleton<TimeLimitItemMgr>.GetInstance().IsPermanentItem(type, itemId);
    }

    private bool IsTalentStone(int itemId)
    {
        BattleProp prop = TSingleton<BattlePropManager>.GetInstance().GetData(itemId);
        return prop != null && prop.ClassType == PropClassType.PROP_TALENT;
    }

    private bool IsGem(int itemId)
    {
        BattleProp prop = TSingleton<BattlePropManager>.GetInstance().GetData(itemId);
        return prop != null && prop.ClassType == PropClassType.PROP_GEM;
    }

    private void ClearItem()
    {
        if (mRootObj != null)
        {
            int childCount = mRootObj.transform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                GameObject.DestroyImmediate(mRootObj.transform.GetChild(i).gameObject);
            }
        }
    }

    /// <summary>
    /// Store entry from the last SetState call that found a match; null until one does.
    /// </summary>
    public StoreItem currentStore { get; private set; }

    /// <summary>
    /// Data passed to the last ShowItemInfo call whose ItemID was positive.
    /// </summary>
    public WeekTaskAwardItemData mAwardItemData { get; private set; }
}
