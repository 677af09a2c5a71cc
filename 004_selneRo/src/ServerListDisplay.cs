/*
 * Drives one scrolling list of server rows for a single category. Awake loads the row prefab and
 * binds a DynamicScrollView to the scroll view. ShowServerList fetches the category's entries and
 * hands them to the dynamic view, with OnInitItem as the per-row filler that passes each entry to
 * ServerItem.UpdateItemInfo. After a list has been shown, LateUpdate keeps loading rows and
 * toggles the up/down hint arrows.
 */
using UnityEngine;
using System.Collections.Generic;
using selneRo.RemoteScript.DataMgr;
using selneRo.Project.Assets.Scripts.DataManager;
using cybeZo;

public class ServerListDisplay : MonoBehaviour 
{

    UIScrollView mScrollView;
    GameObject mUpMove;
    GameObject mDownMove;
    GameObject mTitleTag;

    public RemoteDataMgr.ServerType type { get; private set; }
    bool mIsLateUpdate = false; 

    DynamicScrollView<RemoteDataMgr.ServerListInfo> mDynamicSV;

    void Awake()
    {
        XDataServerListDisplay xdata = GetComponent<XDataServerListDisplay>();
        if (xdata != null)
        {
            enabled = xdata.enabled;
            this.mScrollView = xdata.scrollView;
            this.mUpMove = xdata.upMove;
            this.mDownMove = xdata.downMove;
            this.mTitleTag = xdata.titleTag;
        }
        
        // Runs after the XData references are copied, because InitData needs mScrollView.
        Init();
    }

    void LateUpdate()
    {
        // Stays idle until ShowListInfo has handed data to the dynamic view.
        if (mIsLateUpdate)
        {
            if (this.mDynamicSV != null)
            {
                this.mDynamicSV.DynamicLoad();
            }

            if (null != this.mScrollView)
            {
                UITools.SetActive(this.mUpMove, UIHelper.ShouldMoveUp(this.mScrollView));
                UITools.SetActive(this.mDownMove, UIHelper.ShouldMoveDown(this.mScrollView));
            }
        }
    }

    private void Init()
    {        
        //初始化跟加载相关的参数及属性
        this.InitData();
    }

    private void InitData()
    {
        GameObject asset = FS.LoadUI(UIPrefabManager.UIDefine["ServerListItem"], typeof(GameObject)) as GameObject;
        this.mDynamicSV = new DynamicScrollView<RemoteDataMgr.ServerListInfo>();
        // Init runs only when both the row prefab and the scroll view exist.
        if (asset != null && this.mScrollView != null && this.mDynamicSV != null)
        {
            this.mDynamicSV.Init(asset, this.mScrollView, null);
        }
    }
  

    /// <summary>
    /// 服务器列表
    /// </summary>
    /// <param name="type"></param>
    public void ShowServerList(RemoteDataMgr.ServerType type)
    {
        this.type = type;
        List<RemoteDataMgr.ServerListInfo> serverList = TSingleton<RemoteDataMgr>.GetInstance().GetServerListByType(type);
        ShowListInfo(serverList);
        if (this.mDynamicSV != null)
        {
            // Called after ShowListInfo, so the reset applies to the newly loaded rows.
            this.mDynamicSV.ResetPosition();
        }
    }

    public void ShowOtherInfo(bool bShowTitle)
    {
        UITools.SetActive(this.mTitleTag, bShowTitle);
    }

    /// <summary>
    /// 动态加载服务器Item
    /// </summary>
    /// <param name="list"></param>
    private void ShowListInfo(List<RemoteDataMgr.ServerListInfo> list)
    {
        // A null list logs an error and leaves the previous rows and the LateUpdate flag as they
        // were.
        if (list == null)
        {
            Debug.LogError("The Server List is null!");
            return;
        }
        if (this.mDynamicSV != null)
        {
            this.mDynamicSV.InitData(list, OnInitItem);
            this.mIsLateUpdate = true;
        }
    }

    private void OnInitItem(DynamicScrollItem item, RemoteDataMgr.ServerListInfo info)
    {
        if (item != null)
        {
            // Names the row object by its data index padded to four digits, e.g. index 7 becomes
            // 0007.
            item.name = item.dataIndex.ToString("D4");
            ServerItem ext = item.GetComponent<ServerItem>();
            if (ext != null)
            {
                ext.UpdateItemInfo(info);
            }
        }
    }

}
