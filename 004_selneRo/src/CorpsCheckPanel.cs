/*
 * Binds this panel's widgets from an XDataCorpsCheckPanel component in Awake, before base.Awake
 * runs. During Initialize it loads the member item prefab and creates a DynamicScrollView for
 * CorpsMemberInfo rows. ShowListInfo passes a member list to that view, with OnInitItemCallback as
 * the per-row callback. LateUpdate calls the view's DynamicLoad on every frame while mLateUpdate
 * is set.
 */
using UnityEngine;
using System.Collections.Generic;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;
using PlayerUIManager;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Helper;
using selneRo.DataManager.Corps; 

public class CorpsCheckPanel : NGUIBasePanel
{
    public const string memberItemPath = "UIPrefab/CorpsInfoItem";

    UITexture             mIconTex;
    UILabel               mNameLabel;
    UILabel               mTeamScoreLabel;
    UITexture             mLevelTex;
    UILabel               mMemberNumLabel;
    UILabel               mTypeLabel;
    UILabel               mMinHonorLabel;
    UILabel               mDesc;
    bool mLateUpdate      = false;

    GameObject mMemberPrefab;
    UIScrollView mScrollView;
    UITable                 mTable;
    DynamicScrollView<CorpsMemberInfo> mDynamicSV = null;

    protected override void Awake()
    {
        // Without the XData component every widget field stays null, and the panel's enabled flag
        // keeps its current value.
        var dataScript = this.GetComponent<XDataCorpsCheckPanel>();
        if (null != dataScript)
        {
            this.enabled = dataScript.enabled;

            mIconTex = dataScript.icon;
            mNameLabel = dataScript.name;
            mTeamScoreLabel = dataScript.teamScore;
            mLevelTex = dataScript.level;
            mMemberNumLabel = dataScript.memberNum;
            mTypeLabel = dataScript.type;
            mMinHonorLabel = dataScript.minHonor;
            mDesc = dataScript.desc;
        }

        base.Awake();
    }
    
    public override void Show()
    {
        base.Show();
    }

    public override bool Hide()
    {
        return base.Hide();
    }

    void LateUpdate()
    {
        if (mLateUpdate && mDynamicSV != null)
            mDynamicSV.DynamicLoad();
    }

    protected override void Initialize()
    {
        base.Initialize();
        InitData();
    }
    
    void InitData()
    {
        mMemberPrefab = (GameObject)cybeZo.FS.LoadUI(memberItemPath, typeof(GameObject));
        mDynamicSV = new DynamicScrollView<CorpsMemberInfo>();
        // Init runs only when both the loaded prefab and the scroll view are non-null.
        if(mDynamicSV != null && mMemberPrefab != null && mScrollView != null)
            mDynamicSV.Init(mMemberPrefab, mScrollView);
    }

    void ShowListInfo(List<CorpsMemberInfo> list)
    {
        // A null list is logged and ignored, so the view keeps the rows it already has.
        if (list == null)
        {
            Debug.LogError("The member list is null!");
            return;
        }

        if(mDynamicSV != null)
            mDynamicSV.InitData(list, OnInitItemCallback);
    }

    void OnInitItemCallback(DynamicScrollItem item, CorpsMemberInfo data)
    {
        if (item == null || data == null)
        {
            Debug.LogError("The param is null!");
            return;
        }
    }

    void OnClickJoin(GameObject go)
    {
    }

    void OnClickReturn(GameObject go)
    {
    }
}
