/*
 * Shows a titled, scrollable list of item id and count pairs, either as polish gifts or as batch
 * fusion results. Initialize takes the OK button and scroll view from the XData component and
 * finds the title label. It then loads the row prefab, sets up a DynamicScrollView and works out
 * how many rows fit. Show must come after that setup: it converts the dictionary to rows, picks
 * the content pivot from the capacity and feeds the rows to the scroll view, which LateUpdate then
 * loads each frame. Hide reports the current type to onHide subscribers before closing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.UIScript;

public class GemNewListPanel : NGUIBasePanel
{
    /// <summary>
    /// Sets the title string, and decides whether Show clears the polish manager's gift dictionary
    /// afterwards.
    /// </summary>
    public enum NewType
    {
        PolishGive,
        BatchFusion
    }

    public event UnityAction<NewType> onHide
    {
        add
        {
            mOnHideCallback += value;
        }
        remove
        {
            if (mOnHideCallback != null)
            {
                mOnHideCallback -= value;
            }
        }
    }

    private GameObject mOkBtn;
    private UIScrollView mSv;
    private GameObject mGiveGemItemPrefab;
    private UILabel mTitleLb;

    /// <summary>
    /// One row of the list, built from one dictionary entry: the key is the item id and the value
    /// is the count.
    /// </summary>
    public struct GiveGemParam
    {
        public int itemID;
        public int count;
    }

    /// <summary>
    /// Becomes true once a non-null list has been handed to the scroll view. From then on
    /// LateUpdate calls DynamicLoad every frame.
    /// </summary>
    private bool mIsLateUpate = false;
    private readonly string mGiveGemItemPath = UIPrefabManager.UIDefine ["GemPolishGiveItem"];
    private DynamicScrollView<GiveGemParam> mDynamicSv;
    private List<GiveGemParam> mGiveGemList;

    private UnityAction<NewType> mOnHideCallback;
    public NewType type { get; private set; }

    protected override void Initialize()
    {
        base.Initialize();

        InitXData();
        // Runs after InitXData, because the OK button wiring below needs mOkBtn, which InitXData
        // fills in.
        InitComponent();

        if (mOkBtn)
        {
            UIEventListener.Get(mOkBtn).onClick = (go) =>
            {
                Hide();
            };
        }

        // Runs last, because it needs mSv, which InitXData sets.
        InitData();
    }

    private void InitXData()
    {
        var xData = GetComponent<XDataGemNewListPanel>();

        if (xData != null)
        {
            enabled = xData.enabled;

            mOkBtn = xData.okBtn;
            mSv = xData.scrollView;
        }
    }

    private void InitComponent()
    {
        Transform trans = transform;
        mTitleLb = UITools.GetUIComponent<UILabel>(trans, "Title");
    }

    private void InitData()
    {
        mGiveGemItemPrefab = (GameObject)cybeZo.FS.LoadUI(mGiveGemItemPath, typeof(GameObject));

        mDynamicSv = new DynamicScrollView<GiveGemParam>();

        if (mSv != null && mGiveGemItemPrefab != null)
        {
            // The third argument is null. Rows are filled later through the callback that
            // ShowListInfo passes to InitData.
            mDynamicSv.Init(mGiveGemItemPrefab, mSv, null);

            XDataDynamicScrollItem gItem = mGiveGemItemPrefab.GetComponent<XDataDynamicScrollItem>();

            if (gItem != null)
            {
                if (mSv.canMoveHorizontally)
                {
                    mItemSize = gItem.width;
                }

                // This check comes second, so if the view scrolls both ways the item height wins
                // over the width.
                if (mSv.canMoveVertically)
                {
                    mItemSize = gItem.height;
                }
            }

            // If either the scroll view or the prefab is missing, this is skipped and mSvCapacity
            // stays 0. In that case any non-empty list gets the TopLeft pivot.
            mSvCapacity = UITools.CheckScrollViewCapacity(mSv, mItemSize);
        }
    }

    private void RemoveListener()
    {
    }

    void LateUpdate()
    {
        if (mIsLateUpate && mDynamicSv != null)
        {
            mDynamicSv.DynamicLoad();
        }
    }

    private float mItemSize;
    private float mSvCapacity;

    public void Show(NewType type,Dictionary<int, int> giveGemDict)
    {
        base.Show();

        this.type = type;
        ShowTitleText(type);

        // Builds a new list of struct copies. Clearing the source dictionary later in Show leaves
        // these rows intact.
        mGiveGemList = ConstructFromDict(giveGemDict);

        // A null dictionary gives a null list, which counts as no items here.
        SetScrollViewPivot(mGiveGemList != null ? mGiveGemList.Count : 0);

        ShowListInfo(mGiveGemList);

        if (mDynamicSv != null)
        {
            mDynamicSv.Reposition();
            mDynamicSv.ResetPosition();
        }

        // Runs after the rows are built, so the gifts still show even though the polish manager's
        // dictionary is emptied.
        ClearGiveGem();
    }

    /// <summary>
    /// Any type other than the two listed leaves id at 0, which sets an empty title.
    /// </summary>
    private void ShowTitleText(NewType type)
    {
        int id = 0;
        switch (type)
        {
            case NewType.PolishGive:
                id = 3210;
                break;
            case NewType.BatchFusion:
                id = 3211;
                break;
        }

        string titleStr = string.Empty;
        if (id > 0)
        {
            titleStr = selneRo.GameLogic.UILogic.UIStringHelper.GetUIStringInfo(id);
        }

        if (mTitleLb != null)
        {
            mTitleLb.text = titleStr;
        }
    }

    /// <summary>
    /// The callback runs before base.Hide and receives the type that the last Show call set.
    /// </summary>
    public override bool Hide()
    {
        if (mOnHideCallback != null)
        {
            mOnHideCallback(type);
        }

        return base.Hide();
    }

    private void ShowListInfo(List<GiveGemParam> list)
    {
        // With a null list the scroll view gets no new data this time.
        if (list == null)
        {
            return;
        }

        if (mDynamicSv != null)
        {
            mDynamicSv.InitData(list, OnInitItem);

            if (mIsLateUpate == false)
            {
                mIsLateUpate = true;
            }
        }
    }

    private void OnInitItem(DynamicScrollItem item, GiveGemParam info)
    {
        if (item != null)
        {
            // The name is zero-padded to four digits, so data index 7 becomes "0007".
            item.name = item.dataIndex.ToString("D4");

            GemNewItem gGemNewItem = item.GetComponent<GemNewItem>();

            if (gGemNewItem != null)
            {
                gGemNewItem.ShowItemInfo(info);
            }
        }
    }

    private void ClearGiveGem()
    {
        if (type == NewType.PolishGive)
        {
            TSingleton<selneRo.GameLogic.Others.InscriptionSystem.InscriptionSystem>.GetInstance().polishMgr.ClearGiveGemDict();
        }
    }

    /// <summary>
    /// Row order follows the dictionary's enumeration order. A null dictionary returns null instead
    /// of an empty list.
    /// </summary>
    private List<GiveGemParam> ConstructFromDict(Dictionary<int, int> dict)
    {
        if (dict == null)
        {
            return null;
        }

        List<GiveGemParam> list = new List<GiveGemParam>();

        foreach (int key in dict.Keys)
        {
            GiveGemParam param = new GiveGemParam();
            param.itemID = key;
            param.count = dict[key];

            list.Add(param);
        }

        return list;
    }

    /// <summary>
    /// The pivot is TopLeft when there are more rows than fit, and Center otherwise. For example,
    /// with a capacity of 4.5, five rows give TopLeft and four rows give Center.
    /// </summary>
    private void SetScrollViewPivot(int count)
    {
        if (count > mSvCapacity)
        {
            if (mSv != null)
            {
                mSv.contentPivot = UIWidget.Pivot.TopLeft;
            }
        }
        else
        {
            if (mSv != null)
            {
                mSv.contentPivot = UIWidget.Pivot.Center;
            }
        }
    }
}
