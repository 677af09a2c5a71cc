/*
 * Lists the employer store's items in a dynamic scroll view and narrows them by a category picked
 * in a popup menu. Initialize runs once: it reads the XData references, loads the row prefab,
 * subscribes to the store manager's change and purchase events and asks for the store. Show then
 * runs on every display. It takes the current store info, sets up the popup once through a
 * deferred coroutine, positions the weapon view camera and rebuilds the list. Each rebuild
 * refreshes item states, filters by the current category and sorts exhausted items last, then by
 * hero, skin, weapon and other. After that, LateUpdate keeps the scroll view loading rows, and
 * each row is filled through OnInitItem.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using selneRo.GameLogic.Employer;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.Project.UIScript;
using cybeZo;

public class RecruitShopPanel : NGUIBasePanel
{
    /// <summary>
    /// Resolved when the component is created. InitData loads the row prefab from this path.
    /// </summary>
    public readonly string itemPath = UIPrefabManager.UIDefine["RecruitShopItem"];

    private UIScrollView mSv;

    private GameObject mPopupObj;
    private PopupMenuPanel mPopupMenu;

    private Transform mWeaponRoot;

    /// <summary>
    /// Popup labels resolved at creation. UpdatePopupMenu uses them as the display text for each
    /// category key, and OnPopupMenuChanged matches the chosen text back against them.
    /// </summary>
    public readonly string allStr = UIStringHelper.GetUIStringInfo(4222);
    public readonly string heroStr = UIStringHelper.GetUIStringInfo(54);
    public readonly string skinStr = UIStringHelper.GetUIStringInfo(147);
    public readonly string weaponStr = UIStringHelper.GetUIStringInfo(148);
    public readonly string otherStr = UIStringHelper.GetUIStringInfo(3282);

    /// <summary>
    /// Reused buffer holding the filtered, sorted items that were last handed to the scroll view.
    /// </summary>
    private List<EmployerStoreItemInfo> mStoreItemList = new List<EmployerStoreItemInfo>();
    /// <summary>
    /// Maps a category key to its popup label. Key 0 is the catch-all entry, and the other keys are
    /// item types found in the store.
    /// </summary>
    private Dictionary<int, string> mStoreTypeDict = new Dictionary<int, string>();

    private int mFliterType;
    public int fliterType
    {
        get { return mFliterType; }
        // Assigning the value it already has does nothing. A new value rebuilds the list at once.
        private set
        {
            if (mFliterType != value)
            {
                mFliterType = value;
                ShowFliterList();
            }
        }
    }

    private DynamicScrollView<EmployerStoreItemInfo> mDynamicSv;
    /// <summary>
    /// Set once list data has been handed to the scroll view. From then on, LateUpdate asks the
    /// scroll view to load rows every frame.
    /// </summary>
    private bool mIsLateUpdate = false;
    private bool mInitFinished;
    /// <summary>
    /// Cleared on each rebuild, so that the first row filled afterwards resets the scroll position
    /// one more time.
    /// </summary>
    private bool mIsResetPosition;

    private EmployerStoreInfo mStoreInfo;
    public EmployerStoreInfo storeInfo
    {
        get { return mStoreInfo; }
    }

    public override void Show()
    {
        base.Show();
        InitShow();
    }

    public override bool Hide()
    {
        return base.Hide();
    }

    /// <summary>
    /// Runs after all Update calls each frame, so rows are loaded once the scroll view has moved
    /// for that frame.
    /// </summary>
    void LateUpdate()
    {
        if (mIsLateUpdate && mDynamicSv != null)
        {
            mDynamicSv.DynamicLoad();
        }
    }

    /// <summary>
    /// The XData references must be set before InitData, which needs the scroll view. Listeners are
    /// added before RequestStore, so a change event raised in reply reaches OnEmployerStoreChanged.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();

        InitXData();
        InitComponent();
        InitData();
        AddListener();

        EmployerFriendMgr.GetInstance().storeMgr.RequestStore();
    }

    /// <summary>
    /// Unsubscribes from the store manager's events, so the manager keeps no delegates pointing at
    /// the destroyed panel.
    /// </summary>
    protected override void OnDestroy()
    {
        RemoveListener();
        base.OnDestroy();
    }

	void InitXData()
	{
		XDataRecruitShopPanel xData =
			this.GetComponent<XDataRecruitShopPanel>();
		if (xData != null)
		{
			this.enabled = xData.enabled;
			this.mSv = xData.scrollView;
			this.mPopupObj = xData.popup;
        }
    }

    void InitComponent()
    {
        Transform trans = this.transform;
        // The child named "Cente" holds the view markers that SetWeaponCamera looks for.
        mWeaponRoot = trans.Find("Cente");
    }

    /// <summary>
    /// The scroll view wrapper is always created, but it is initialised only when both the row
    /// prefab and the scroll view are present.
    /// </summary>
    void InitData()
    {
        var load = cybeZo.FS.LoadUI(itemPath, typeof(GameObject));
        var itemGo = (GameObject)load;

        mDynamicSv = new DynamicScrollView<EmployerStoreItemInfo>();
        if (itemGo != null && mSv != null)
        {
            mDynamicSv.Init(itemGo, mSv);
        }
    }

    private void AddListener()
    {
        EmployerFriendMgr.GetInstance().storeMgr.onEmployerStoreChanged += OnEmployerStoreChanged;
        EmployerFriendMgr.GetInstance().storeMgr.onBuySuccess += OnBuySuccess;
    }

    private void RemoveListener()
    {
        EmployerFriendMgr.GetInstance().storeMgr.onEmployerStoreChanged -= OnEmployerStoreChanged;
        EmployerFriendMgr.GetInstance().storeMgr.onBuySuccess -= OnBuySuccess;
    }

    /// <summary>
    /// Store info is fetched again on every Show, so the list reflects the manager's current store
    /// even without a change event.
    /// </summary>
    private void InitShow()
    {
        mStoreInfo = EmployerFriendMgr.GetInstance().storeMgr.GetShowStoreInfo();
        if (mInitFinished == false)
        {
            // Coroutines cannot start on an inactive object. In that case mInitFinished stays
            // false and the next Show tries again.
            if(this.gameObject.activeSelf)
                StartCoroutine("DelayInit");
        }
        SetWeaponCamera(mWeaponRoot);
        ShowFliterList();
    }

    /// <summary>
    /// Waits until the end of the frame, then subscribes to the popup's change event and fills its
    /// entries. mInitFinished is set only here.
    /// </summary>
    private IEnumerator DelayInit()
    {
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
        // With no store info, the popup gets only the catch-all entry.
        List<EmployerStoreItemInfo> list = mStoreInfo != null ? mStoreInfo.itemList : null;
        mStoreTypeDict.Clear();
        mStoreTypeDict.Add(0, allStr);

        if (list != null)
        {
            for (int i = 0; i < list.Count; i++)
            {
                int type = list[i].itemType;
                string typeName = string.Empty;

                switch (type)
                {
                    case (int)PropClassType.PCT_Hero:
                        typeName = heroStr;
                        break;
                    case (int)PropClassType.PCT_Skin:
                        typeName = skinStr;
                        break;
                    case (int)PropClassType.PCT_Weapon:
                        typeName = weaponStr;
                        break;
                    default:
                        typeName = otherStr;
                        break;
                }

                // Type 0 is skipped because key 0 is the catch-all entry. The key check drops
                // repeats that Dictionary.Add would otherwise reject with an exception.
                if (type != 0 && !mStoreTypeDict.ContainsKey(type))
                {
                    mStoreTypeDict.Add(type, typeName);
                }
            }
        }

        // The list always holds at least the key-0 label, so index 0 is valid. Selecting it puts
        // the popup back on its first entry after every store change.
        List<string> contentList = new List<string>(mStoreTypeDict.Values);
        if (mPopupMenu != null)
        {
            mPopupMenu.ModifyContents(contentList.ToArray());
            mPopupMenu.Value = contentList[0];
            mPopupMenu.SelectItem(0);
        }
    }

    private void UpdateStoreTypeDict(int type, string text)
    {
        if (!mStoreTypeDict.ContainsKey(type))
        {
            mStoreTypeDict.Add(type, text);
        }
    }

    /// <summary>
    /// Hands the three marker transforms under the root to the weapon view camera. Nothing happens
    /// if the root or the camera instance is missing.
    /// </summary>
    private void SetWeaponCamera(Transform weaponRoot)
    {
        if (weaponRoot == null)
            return;

        Transform viewTopLeft = weaponRoot.Find("ViewTopLeft");
        Transform viewBottomRight = weaponRoot.Find("ViewBottomRight");
        Transform cameraView = weaponRoot.Find("CameraView");

        if (WeaponViewCamera.Instance != null)
        {
            WeaponViewCamera.Instance.SetViewParam(viewTopLeft, viewBottomRight, cameraView);
        }
    }

    /// <summary>
    /// Does nothing until store info exists. Filter 0 copies every item, and any other value copies
    /// only the items the store returns for that type.
    /// </summary>
    private void ShowFliterList()
    {
        if (mStoreInfo == null)
        {
            return;
        }

        mStoreItemList.Clear();
        if (fliterType == 0)
        {
            mStoreItemList.AddRange(mStoreInfo.itemList);
        }
        else
        {
            mStoreItemList.AddRange(mStoreInfo.GetItemList(fliterType));
        }

        for (int i = 0; i < mStoreItemList.Count; i++)
        {
            // States are refreshed before sorting because SortItemList compares them.
            mStoreItemList[i].UpdateItemState();
        }

        // For example, weapon (can exchange), hero (exhausted) and skin (can exchange) sort to
        // skin, weapon, hero.
        mStoreItemList.Sort(SortItemList);
        ShowListInfo(mStoreItemList);
        if (mDynamicSv != null)
        {
            mDynamicSv.ResetPosition();
        }
        mIsResetPosition = false;
    }

    /// <summary>
    /// Exhausted items sort after all others. Between two items on the same side of that split,
    /// CompareItemType decides, and a null on either side compares as equal.
    /// </summary>
    private int SortItemList(EmployerStoreItemInfo storeA, EmployerStoreItemInfo storeB)
    {
        if (storeA == null || storeB == null)
        {
            return 0;
        }

        if (storeA.state == EmployerStoreItemInfo.ItemState.EXHAUST && storeB.state != EmployerStoreItemInfo.ItemState.EXHAUST)
        {
            return 1;
        }

        if (storeA.state != EmployerStoreItemInfo.ItemState.EXHAUST && storeB.state == EmployerStoreItemInfo.ItemState.EXHAUST)
        {
            return -1;
        }

        return CompareItemType(storeA.itemType, storeB.itemType);
    }

    /// <summary>
    /// Ranks hero before skin before weapon before any other type, and two types outside these
    /// three compare as equal. For example, (skin, weapon) returns -1 and (weapon, hero) returns 1.
    /// </summary>
    private int CompareItemType(int typeA, int typeB)
    {
        if (typeA == (int)PropClassType.PCT_Hero)
        {
            if (typeB == (int)PropClassType.PCT_Hero)
            {
                return 0;
            }

            if (typeB == (int)PropClassType.PCT_Skin)
            {
                return -1;
            }

            if (typeB == (int)PropClassType.PCT_Weapon)
            {
                return -1;
            }

            return -1;
        }

        if (typeA == (int)PropClassType.PCT_Skin)
        {
            if (typeB == (int)PropClassType.PCT_Hero)
            {
                return 1;
            }

            if (typeB == (int)PropClassType.PCT_Skin)
            {
                return 0;
            }

            if (typeB == (int)PropClassType.PCT_Weapon)
            {
                return -1;
            }

            return -1;
        }

        if (typeA == (int)PropClassType.PCT_Weapon)
        {
            if (typeB == (int)PropClassType.PCT_Hero)
            {
                return 1;
            }

            if (typeB == (int)PropClassType.PCT_Skin)
            {
                return 1;
            }

            if (typeB == (int)PropClassType.PCT_Weapon)
            {
                return 0;
            }

            return -1;
        }

        if (typeB == (int)PropClassType.PCT_Hero)
        {
            return 1;
        }

        if (typeB == (int)PropClassType.PCT_Skin)
        {
            return 1;
        }

        if (typeB == (int)PropClassType.PCT_Weapon)
        {
            return 1;
        }

        return 0;
    }

    private void ShowListInfo(List<EmployerStoreItemInfo> list)
    {
        if (list == null)
        {
            return;
        }

        if (mDynamicSv != null)
        {
            mDynamicSv.InitData(list, OnInitItem);
            mIsLateUpdate = true;
        }
    }

    void UpdateListInfo(List<EmployerStoreItemInfo> list)
    {
        if (list == null)
        {
            return;
        }

        if (mDynamicSv != null)
        {
            mDynamicSv.UpdateDataList(list);
            mIsLateUpdate = true;
        }
    }

    /// <summary>
    /// Called by the scroll view for each row it fills with an item.
    /// </summary>
    private void OnInitItem(DynamicScrollItem item, EmployerStoreItemInfo info)
    {
        if (item != null)
        {
            // The index is zero-padded to four digits, so 7 becomes "0007" and the row names sort
            // in data order.
            item.name = item.dataIndex.ToString("D4");
            RecruitShopItem listItem = item.GetComponent<RecruitShopItem>();
            if (listItem != null)
            {
                listItem.ShowItemInfo(info);
            }

            // Resets the scroll position once after the first row of a rebuild is filled.
            if (!mIsResetPosition)
            {
                if (mDynamicSv != null)
                {
                    mDynamicSv.ResetPosition();
                }
                mIsResetPosition = true;
            }
        }
    }

    /// <summary>
    /// Rebuilding the popup puts its selection back on the first entry. The list is then rebuilt
    /// with the current filter value.
    /// </summary>
    private void OnEmployerStoreChanged()
    {
        mStoreInfo = EmployerFriendMgr.GetInstance().storeMgr.GetShowStoreInfo();

        UpdatePopupMenu();

        ShowFliterList();
    }

    /// <summary>
    /// The list is rebuilt only after the player dismisses the message. That rebuild refreshes item
    /// states, so the bought item shows its new state.
    /// </summary>
    private void OnBuySuccess(int itemId)
    {
        var messageOKPanel = PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true);
        if (messageOKPanel != null)
        {
            messageOKPanel.ShowMessage(UIStringHelper.GetUIStringInfo(3271), () =>
            {
                ShowFliterList();
            }, MessageTipType.Default);
        }
    }

    /// <summary>
    /// Maps the selected label back to a key by scanning the dictionary, and the first key with a
    /// matching label wins. Every unrecognised type shares one label, so picking it selects
    /// whichever of those keys the scan reaches first.
    /// </summary>
    private void OnPopupMenuChanged()
    {
        if (mPopupMenu != null)
        {
            string typeName = mPopupMenu.Value;
            foreach (int type in mStoreTypeDict.Keys)
            {
                if (mStoreTypeDict[type] == typeName)
                {
                    fliterType = type;
                    break;
                }
            }
        }
    }
}
