/*
 * Lists chip store items in a dynamic scroll view, with a popup that filters them by chip type.
 * Initialize wires the data component, loads the row prefab, subscribes to ChipSystem events and
 * requests the store. Each Show reads the current store, hooks the popup at the end of the first
 * frame, and rebuilds the list. ShowFliterList copies the items for the current filter, refreshes
 * their states and sorts them: not yet exchanged before exchanged, then hero, skin, weapon. The
 * scroll view then calls OnInitItem for each row. A store change refreshes menu and list, and a
 * successful exchange refreshes the list after its message is confirmed.
 */
using System;
using UnityEngine;
using UIPrefabManager = selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager;
using System.Collections.Generic;
using System.Collections;
using selneRo.GameLogic.GameHallLogic.Chip;
using cybeZo;
using selneRo.GameLogic.UILogic;
using PlayerUIManager;
using selneRo.Project.UIScript;

public class ChipExchangePanel : NGUIBasePanel
{
    /// <summary>
    /// Row prefab path, looked up once when the panel object is created.
    /// </summary>
    public readonly string itemPath = UIPrefabManager.UIDefine["ChipExchangeItem"];

    private UIScrollView mSv;
    private GameObject mPopupObj;
    private GameObject mReturnBtn;

    private PopupMenuPanel mPopupMenu;
    /// <summary>
    /// Filter key to popup label. Key 0 always holds the All label, and the others are ChipType
    /// values cast to int. OnPopupMenuChanged maps the chosen label back to its key.
    /// </summary>
    private Dictionary<int, string> mChipTypeDict = new Dictionary<int, string>();

    /// <summary>
    /// Set once data has been handed to the scroll view; from then on LateUpdate calls DynamicLoad
    /// every frame.
    /// </summary>
    private bool mIsLateUpdate = false;

    /// <summary>
    /// Set by DelayInit. While false, each Show on an active object starts DelayInit again.
    /// </summary>
    private bool mInitFinished = false;
    private DynamicScrollView<ChipItemInfo> mDynamicSv;

    /// <summary>
    /// Current filter key; starts at 0, the All entry.
    /// </summary>
    private int mFliterType = 0;
    private ChipStoreInfo mStoreInfo = null;

    private List<ChipItemInfo> mChipItemList = new List<ChipItemInfo>();

    /// <summary>
    /// Cleared at the end of ShowFliterList, so the next OnInitItem call resets the scroll position
    /// once and sets the flag again.
    /// </summary>
    private bool mIsResetPosition = false;

    /// <summary>
    /// Popup labels, fetched once by string ID when the panel object is created.
    /// </summary>
    public readonly string allStr = UIStringHelper.GetUIStringInfo(4222);
    public readonly string heroStr = UIStringHelper.GetUIStringInfo(54);
    public readonly string skinStr = UIStringHelper.GetUIStringInfo(147);
    public readonly string weaponStr = UIStringHelper.GetUIStringInfo(148);

    public int fliterType
    {
        get
        {
            return mFliterType;
        }
        private set
        {
            if (mFliterType != value)
            {
                mFliterType = value;
                // The list is rebuilt only on a real change; picking the selected label again does
                // nothing.
                ShowFliterList();
            }
        }
    }

    public ChipStoreInfo storeInfo
    {
        get
        {
            return mStoreInfo;
        }
    }

    public override void Show()
    {
        base.Show();
        // Registers the panel for back-key handling, which Update checks and Hide undoes.
        ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), this.name);
        InitShow();
    }

    public override bool Hide()
    {
        ThirdPtfMgr.Instance.ResetKeyCheckOnly(GetInstanceID(), this.name);
        return base.Hide();
    }

    private void LateUpdate()
    {
        if (mIsLateUpdate && mDynamicSv != null)
        {
            mDynamicSv.DynamicLoad();
        }
    }

    protected override void Initialize()
    {
        base.Initialize();
        InitXData();
        InitData();
        AddListener();
        // Subscribing before the request means the handler is already attached whenever
        // onChipStoreChanged fires.
        TSingleton<ChipSystem>.GetInstance().RequestChipStore();
    }

    protected override void OnDestroy()
    {
        // Detaching here stops the ChipSystem singleton from calling into a destroyed panel.
        RemoveListener();
        base.OnDestroy();
    }

    private void InitXData()
    {
        XDataChipExchangePanel xData = GetComponent<XDataChipExchangePanel>();
        if (xData != null)
        {
            enabled = xData.enabled;
            mSv = xData.scrollView;
            mPopupObj = xData.popup;
            mReturnBtn = xData.returnBtn;
        }

        if (mReturnBtn)
        {
            UIEventListener.Get(mReturnBtn).onClick += OnClickReturn;
        }
    }

    private void InitData()
    {
        // The scroll view object is created even when the prefab or scroll view is missing, but is
        // then left without Init.
        GameObject itemPrefab = (GameObject)cybeZo.FS.LoadUI(itemPath, typeof(GameObject));
        mDynamicSv = new DynamicScrollView<ChipItemInfo>();
        if (itemPrefab != null && mSv != null)
        {
            mDynamicSv.Init(itemPrefab, mSv, null);
        }
    }

    private void AddListener()
    {
        TSingleton<ChipSystem>.GetInstance().onChipStoreChanged += OnChipStoreChanged;
        TSingleton<ChipSystem>.GetInstance().onExchangeSuccess += OnExchangeSuccess;
    }

    private void RemoveListener()
    {
        TSingleton<ChipSystem>.GetInstance().onChipStoreChanged -= OnChipStoreChanged;
        TSingleton<ChipSystem>.GetInstance().onExchangeSuccess -= OnExchangeSuccess;
        if (mPopupMenu != null)
        {
            mPopupMenu.OnChanged -= OnPopupMenuChanged;
        }
    }

    private void InitShow()
    {
        // Read again on every Show. When it is null, ShowFliterList returns early and the list
        // keeps its old rows.
        mStoreInfo = TSingleton<ChipSystem>.GetInstance().GetShowChipStore();
        if (!mInitFinished)
        {
            // Unity cannot start a coroutine on an inactive object, so the popup hookup waits for
            // a later Show.
            if (gameObject.activeSelf)
            {
                StartCoroutine("DelayInit");
            }
        }

        //武器描收
        SetWeaponCamera(transform);

        // 更新显示
        ShowFliterList();
    }

    private IEnumerator DelayInit()
    {
        // The popup component is read and the menu filled only once this frame has finished
        // rendering.
        yield return new WaitForEndOfFrame();
        if (mPopupObj != null)
        {
            mPopupMenu = mPopupObj.GetComponent<PopupMenuPanel>();
            if (mPopupMenu != null)
            {
                mPopupMenu.OnChanged += OnPopupMenuChanged;
            }
        }
        mInitFinished = true;

        UpdatePopupMenu();
    }

    private void UpdatePopupMenu()
    {
        // Builds one entry per chip type in the store, skipping duplicates. Example: items Hero,
        // Skin, Hero, Weapon give four keys: 0 for All, then Hero, Skin and Weapon with their
        // labels.
        List<ChipItemInfo> itemList = mStoreInfo != null ? mStoreInfo.itemList : null;
        mChipTypeDict.Clear();
        mChipTypeDict.Add(0, allStr);
        if (itemList != null)
        {
            for (int i = 0; i < itemList.Count; i++)
            {
                ChipType chipType = itemList[i].chipType;
                string chipTypeStr = string.Empty;
                switch (chipType)
                {
                    case ChipType.Hero:
                        {
                            chipTypeStr = heroStr;
                            break;
                        }
                    case ChipType.Skin:
                        {
                            chipTypeStr = skinStr;
                            break;
                        }
                    case ChipType.Weapon:
                        {
                            chipTypeStr = weaponStr;
                            break;
                        }
                }

                // Items typed All add no entry, since the All label is added up front.
                if (chipType != ChipType.All)
                {
                    if (!mChipTypeDict.ContainsKey((int)chipType))
                    {
                        mChipTypeDict.Add((int)chipType, chipTypeStr);
                    }
                }
            }
        }

        List<string> strList = new List<string>(mChipTypeDict.Values);
        if (mPopupMenu != null)
        {
            mPopupMenu.ModifyContents(strList.ToArray());
        }
    }

    private void ShowFliterList()
    {
        if (mStoreInfo == null)
        {
            return;
        }

        mChipItemList.Clear();
        // The All filter copies the whole store list; any other key asks the store for items of
        // that ChipType.
        if (fliterType == (int)ChipType.All)
        {
            mChipItemList.AddRange(mStoreInfo.itemList);
        }
        else
        {
            mChipItemList.AddRange(mStoreInfo.GetItemList((ChipType)fliterType));
        }

        //更新状态
        for (int i = 0; i < mChipItemList.Count; i++)
        { 
            // States are refreshed before sorting because SortItemList orders by state.
            mChipItemList[i].UpdateItemState();
        }

        mChipItemList.Sort(SortItemList); //排序
        ShowListInfo(mChipItemList);

        if (mDynamicSv != null)
        {
            mDynamicSv.ResetPosition();
        }

        mIsResetPosition = false;
    }

    //排序 //可兑换-》1，2,3-》已兑换
    private int SortItemList(ChipItemInfo infoA, ChipItemInfo infoB)
    {
        // Null entries compare equal. Example: a Skin that can be exchanged against an exchanged
        // Hero gives -1, so the skin comes first. Two unexchanged items of types Hero and Weapon
        // also give -1, so the hero comes first.
        if (infoA == null || infoB == null)
        {
            return 0;
        }
        // A已兑换 B未兑换
        if (infoA.state == ChipItemInfo.ItemState.HadGet && infoB.state != ChipItemInfo.ItemState.HadGet)
        {
            return 1;
        }
        // A已兑换 B已兑换
        if (infoA.state == ChipItemInfo.ItemState.HadGet && infoB.state == ChipItemInfo.ItemState.HadGet)
        {
            //英雄 皮肤 武器
            return CompareChipType(infoA.chipType, infoB.chipType);
        }
        // A未兑换 B未兑换
        if (infoA.state != ChipItemInfo.ItemState.HadGet && infoB.state != ChipItemInfo.ItemState.HadGet)
        {
            //英雄 皮肤 武器
            return CompareChipType(infoA.chipType, infoB.chipType);
        }
        // A未兑换 B已兑换
        if (infoA.state != ChipItemInfo.ItemState.HadGet && infoB.state == ChipItemInfo.ItemState.HadGet)
        {
            return -1;
        }
        return infoA.chipType.CompareTo(infoB.chipType);
    }

    private void Update()
    {
        // Escape acts as the return button only while ThirdPtfMgr reports back-key support for
        // this panel.
        if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()))
        {
            if (Input.GetKeyUp(KeyCode.Escape))
            {
                OnClickReturn(null);
            }
        }
    }

    /// <summary>
    /// Orders Hero before Skin before Weapon. Any other type, on either side, compares equal to
    /// everything.
    /// </summary>
    private int CompareChipType(ChipType typeA, ChipType typeB)
    {

        if (typeA == ChipType.Hero)
        {
            if (typeB == ChipType.Hero)
            {
                return 0;
            }
            else if (typeB == ChipType.Skin)
            {
                return -1;
            }
            else if (typeB == ChipType.Weapon)
            {
                return -1;
            }
        }
        else if (typeA == ChipType.Skin)
        {
            if (typeB == ChipType.Hero)
            {
                return 1;
            }
            else if (typeB == ChipType.Skin)
            {
                return 0;
            }
            else if (typeB == ChipType.Weapon)
            {
                return -1;
            }
        }
        else if (typeA == ChipType.Weapon)
        {
            if (typeB == ChipType.Hero)
            {
                return 1;
            }
            else if (typeB == ChipType.Skin)
            {
                return 1;
            }
            else if (typeB == ChipType.Weapon)
            {
                return 0;
            }
        }

        return 0;
    }


    private void ShowListInfo(List<ChipItemInfo> list)
    {
        if (list == null)
            return;

        if (mDynamicSv != null)
        {
            // The scroll view calls OnInitItem to fill each row it builds.
            mDynamicSv.InitData(list, OnInitItem);
            mIsLateUpdate = true;
        }
    }

    private void UpdateListInfo(List<ChipItemInfo> list)
    {
        if (list == null)
            return;

        if (mDynamicSv != null)
        {
            // 只需更新数据模型
            mDynamicSv.UpdateDataList(list, true);
            mIsLateUpdate = true;
        }
    }

    private void OnInitItem(DynamicScrollItem item, ChipItemInfo info)
    {
        if (item != null)
        {
            // Rows are named by data index padded to four digits; index 7 becomes 0007.
            item.name = item.dataIndex.ToString("D4");

            var itemFrame = item.GetComponent<ChipExchangeItem>();
            if (itemFrame != null)
            {
                itemFrame.ShowItemInfo(info);
            }

            // Only the first row filled after a rebuild resets the position, not every row.
            if (!mIsResetPosition)
            {
                if(mDynamicSv != null)
                {
                    mDynamicSv.ResetPosition();
                }

                mIsResetPosition = true;
            }
        }
    }

    private void OnChipStoreChanged()
    {
        // Takes the latest store, then rebuilds the filter labels before the list so both match
        // the new data.
        mStoreInfo = TSingleton<ChipSystem>.GetInstance().GetShowChipStore();
        UpdatePopupMenu();
        ShowFliterList();
    }

    private void OnExchangeSuccess(int itemId)
    {
        // Shows a fixed message; the list is rebuilt only from the OK callback, so item states
        // refresh after the player confirms.
        PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).
            ShowMessage(UIStringHelper.GetUIStringInfo(3271), ()=>
            {
                ShowFliterList();
            }, MessageTipType.Default);
    }

    private void OnPopupMenuChanged()
    {
        // 处理过滤和排序
        if (mPopupMenu != null)
        {
            // The first key whose label equals the chosen text becomes the filter. When no label
            // matches, the filter stays as it was.
            string string_param = mPopupMenu.Value;
            foreach (var pair in mChipTypeDict)
            {
                if (mChipTypeDict[pair.Key] == string_param)
                {
                    fliterType = pair.Key;
                    break;
                }
            }
        }
    }

    private void OnClickReturn(GameObject go)
    {
        // Leaves by switching the game state rather than hiding the panel.
        TSingleton<GameStateManager>.GetInstance().ChangeState(selneRo.Project.Assets.Scripts.GameStates.GameState.CS_PLAYERAMOUNT);
    }

    //武器描收动作
    private void SetWeaponCamera(Transform weaponRoot)
    {
        if (weaponRoot == null)
        {
            return;
        }

        // Missing children come back null and are passed on as null.
        Transform viewTopLeft = weaponRoot.Find("ViewTopLeft");
        Transform viewBottomRight = weaponRoot.Find("ViewBottomRight");
        Transform cameraView = weaponRoot.Find("CameraView");

        if (WeaponViewCamera.Instance != null)
        {
            // Skipped when there is no WeaponViewCamera instance.
            WeaponViewCamera.Instance.SetViewParam(viewTopLeft, viewBottomRight, cameraView);
        }
    }
}
