/*
 * Shows the language settings panel as a DynamicScrollView of SettingLanguageItem rows, keyed by
 * language type id. Awake loads the row prefab, creates the scroll helper and takes the
 * UIScrollView from itemRoot. Each Show rebuilds the id list from the keys of LanguageManager's
 * language table and hands it to the scroll helper. The helper then calls OnInitItemCallback for
 * each row, passing its id and the two string ids from the table. Once data has been given,
 * LateUpdate calls DynamicLoad every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using selneRo.Project.Assets.Scripts.DataManager;

/// <summary>
/// 语言设置界面
/// </summary>
public class SettingLanguagePanel : NGUIBasePanel
{
    private Transform itemRoot;
    private GameObject itemPrefab;
    private DynamicScrollView<int> mDynamicSV;
    private UIScrollView mScrollView;
    /// <summary>
    /// Holds only the keys above zero from DicLanguageTypeData, refilled on each Show.
    /// </summary>
    private List<int> LanguageTypeIDList = new List<int>();

    /// <summary>
    /// Latched true by the first data handoff. It gates DynamicLoad in LateUpdate, so nothing loads
    /// before a list has been set.
    /// </summary>
    private bool mIsUpdate = false;
    private bool isInit = false;
    

    #region MonoBehaviour

    void Awake()
    {
        XDataSettingLanguagePanel data = GetComponent<XDataSettingLanguagePanel>();
        if (data != null)
        {
            this.enabled = data.enabled;
            itemRoot = data.itemRoot;
        }
        base.Awake();
        Init();
    }

    #endregion

    #region 接口

    public override void Show()
    {
        base.Show();
        InitWhenShow();
    }

    public override bool Hide()
    {
       return base.Hide();
    }
    #endregion

    #region 初始化

    private void Init()
    {
        InitComponent();
        InitData();
    }

    // 显示界面时初始化界面
    private void InitWhenShow()
    {
        GetLanguageIDList();
        UpdateItemList();
        // Waits 0.4 s and then refreshes the widgets under itemRoot.
        StartCoroutine(FreshDiscountUI());
    }

    void InitComponent()
    {
        // 加载itemPrefab
        itemPrefab = (GameObject)cybeZo.FS.LoadUI(UIPrefabManager.UIDefine["SettingLangageItem"],typeof(GameObject));
        mDynamicSV = new DynamicScrollView<int>();
        // InitComponent runs before InitData in Init, so on this first pass mScrollView is still
        // null. The second Init in showItemList passes the scroll view that InitData has set by
        // then.
        if (mDynamicSV != null) mDynamicSV.Init(itemPrefab, mScrollView, null);
        if (mDynamicSV != null) mDynamicSV.rankNum = 2;
    }

    void InitData()
    {
        if (itemRoot)
        {
            mScrollView = itemRoot.GetComponent<UIScrollView>();
        }
    }
    
    #endregion

    // 刷新UI
    private IEnumerator FreshDiscountUI()
    {
        yield return new WaitForSeconds(0.4f);
        UIHelper.FreshUI(itemRoot);
    }

    #region 动态Item的处理
    void LateUpdate()
    {
        if (mIsUpdate && mDynamicSV != null)
        {
            mDynamicSV.DynamicLoad();
        }
    }


    private void ShowListInfo(List<int> list)
    {
        if (mDynamicSV != null)
        {
            //按钮初始化回调
            mDynamicSV.InitData(list, OnInitItemCallback);
            if (!mIsUpdate)
            {
                mIsUpdate = true;
            }
        }
    }

    private void UpdateListInfo(List<int> list)
    {
        if (mDynamicSV != null)
        {
            mDynamicSV.UpdateDataList(list, true);
            if (!mIsUpdate)
            {
                mIsUpdate = true;
            }

        }
    }

    /// <summary>
    /// 按钮初始化回调
    /// </summary>
    /// <param name="item">按钮的实例</param>
    /// <param name="param"></param>
    private void OnInitItemCallback(DynamicScrollItem item, int param)
    {
        if (item != null)
        {
            item.name = LanguageManager.GetInstance().DicLanguageTypeData[param].name;
            SettingLanguageItem languageItem = item.GetComponent<SettingLanguageItem>();
            var dic = LanguageManager.GetInstance().DicLanguageTypeData;
            // The row is given its type id, with nLanIdUp shown in its current-language label and
            // nLanIdDown in its select label.
            if (dic != null && dic.ContainsKey(param))
            {
                int nLanIdUp = dic[param].nLanIdUp;
                int nLanIdDown = dic[param].nLanIdDown;
                int nCurrLangId = LanguageManager.GetInstance().GetCurLanguageId();
                languageItem.Show(param, nLanIdUp, nLanIdDown);
            }
        }
    }
    #endregion



    private void showItemList(List<int> listItem)
    {
        if (listItem == null) return;
        // On the first non-null list, Init runs again and ShowListInfo attaches the item callback.
        // UpdateListInfo then runs on that call and on every later one.
        if (!isInit)
        {
            Init();
            isInit = true;
            ShowListInfo(listItem);
        }
        UpdateListInfo(listItem);
        if (mDynamicSV != null)
        {
            // After every update the list is reset and repositioned.
            mDynamicSV.ResetPosition();
            mDynamicSV.Reposition();
        }
    }

    private IEnumerator DelayReposition()
    {
        yield return new WaitForSeconds(0.2f);
        if (mDynamicSV != null)
        {
            mDynamicSV.ResetPosition();
            mDynamicSV.Reposition();
        }

    }


    void UpdateItemList()
    {
        // An empty list leaves the scroll view as it was.
        if (LanguageTypeIDList != null && LanguageTypeIDList.Count > 0)
        {
            showItemList(LanguageTypeIDList);
        }
    }

    /// <summary>
    /// 按钮ID
    /// </summary>
    private void GetLanguageIDList()
    {
        // The list is cleared first so repeated Show calls do not add ids twice. The order follows
        // the dictionary's key enumeration.
        LanguageTypeIDList.Clear();
        foreach (int crystalID in LanguageManager.GetInstance().DicLanguageTypeData.Keys)
        {
            if (crystalID > 0)
            {
                LanguageTypeIDList.Add(crystalID);
            }
        }

    }
}
