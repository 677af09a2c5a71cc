/*
 * Shows a confirmation dialog before gems are decomposed, in either a single-gem layout or a batch
 * layout. Show copies the given gem instance IDs, switches which layout is visible, fills it from
 * GemSystem's item and data managers, and registers the panel with ThirdPtfMgr for back-key
 * handling. The Resolve button sends the stored IDs to the decompose manager, then hides the
 * panel; Cancel and Escape only hide it. Hide plays the exit animation in a coroutine before the
 * base hide runs. mCanClickDecompose blocks a second request until that hide finishes.
 */
using UnityEngine;
using System.Collections;
using cybeZo;
using System.Collections.Generic;
using selneRo.GameLogic.Others.GemSystem;
using selneRo.GameLogic.UILogic;
public class GemDecomposeConfirmPanel : NGUIBasePanel
{
    #region Define
    /// <summary>
    /// Decides which layout root Show activates and how the reward is shown: one gem's details, or
    /// a count of gems with a summed reward.
    /// </summary>
    public enum PanelType
    {
        Single,
        Group,
    }
    
    #endregion
    
    #region Member property
    private GameObject mSingleObj;
    private UITexture mIconTex;
    private UITexture mFrameTex;
    private UILabel mNameLb;
    private UILabel mAttrValueLb;
    private UILabel mAttrNameLb;
    private UILabel mStoneCountLb;
    
    private GameObject mGroupObj;
    private UILabel mGroupContentLb;
    private UILabel mGroupStoneCountLb;
    
    private Animation mAnimation;
    
    /// <summary>
    /// Cleared once a request is sent and set again only when the hide completes, so clicks during
    /// the exit animation send nothing more.
    /// </summary>
    private bool mCanClickDecompose = true;

    /// <summary>
    /// Clip name played by PlayHideAnim; its length also sets how long the hide waits.
    /// </summary>
    private string mExitAnimName = "PromptBackAnimation";

    /// <summary>
    /// A private copy of the IDs passed to Show, so the caller can clear or reuse its own list
    /// after Show returns.
    /// </summary>
    private List<int> mDecomposeList = new List<int>();
    #endregion
    
    #region Function
    public GemDecomposeConfirmPanel():base()
    {
        
    }
    
    protected override void Initialize()
    {
        base.Initialize();
        InitXData();
        InitComponent();
    }

    /// <summary>
    /// Takes widget references from the XDataGemDecomposeConfirmPanel component on the same object;
    /// without that component the fields stay null, and the guarded label writes below skip those
    /// widgets.
    /// </summary>
    void InitXData()
    {
        XDataGemDecomposeConfirmPanel t_Data = GetComponent<XDataGemDecomposeConfirmPanel>();
        
        if (t_Data != null)
        {
            enabled = t_Data.enabled;
            
            mIconTex = t_Data.icon;
            mFrameTex = t_Data.frame;
            mNameLb = t_Data.name;
            mAttrNameLb = t_Data.attrName;
            mAttrValueLb = t_Data.attrValue;
            mStoneCountLb = t_Data.stoneCount;
            
            mSingleObj = t_Data.single;
            mGroupObj =t_Data.group;
            mGroupContentLb = t_Data.groupContent;
            mGroupStoneCountLb = t_Data.groupStoneCount;
        }
    }

    void InitComponent()
    {
        Transform t_Trans = transform;
        
        mAnimation = t_Trans.Find("Animation").animation;

        // These paths must match the prefab hierarchy; a button that is not found gets no click
        // handler.
        GameObject t_CancelButton = UITools.GetUIGameObject(t_Trans, "Animation/Content/ButtonRoot/Button_Cancel");
        if(t_CancelButton)
        {
            UIEventListener.Get(t_CancelButton).onClick = OnClickCancel;
        }
        
        GameObject t_DecomposeButton = UITools.GetUIGameObject(t_Trans, "Animation/Content/ButtonRoot/Button_Resolve");
        if(t_DecomposeButton)
        {
            UIEventListener.Get(t_DecomposeButton).onClick = OnClickDecompose;
        }
    }
    
    /// <summary>
    /// The back-key registration happens before the null check, so a null list still shows the
    /// panel but keeps the previous IDs and contents.
    /// </summary>
    public void Show(PanelType type, List<int> list)
    {
        base.Show();
		ThirdPtfMgr.Instance.SetCheckKeyBack (GetInstanceID (), gameObject.name);

        if (list == null)
        {
            return;
        }
        mDecomposeList.Clear();
        mDecomposeList.AddRange(list);

        // Exactly one of the two layout roots is left active, matching type.
        UITools.SetActive(mSingleObj, type == PanelType.Single);
        UITools.SetActive(mGroupObj, type == PanelType.Group);
        switch (type)
        {
            case PanelType.Single:
                ShowSingleInfo();
                break;
            case PanelType.Group:
                ShowGroupInfo();
                break;
        }
    }

    /// <summary>
    /// Escape closes the panel like Cancel, but only while ThirdPtfMgr reports back-key support for
    /// this instance; Show enables that support and Hide resets it.
    /// </summary>
    void Update()
    {
		if(ThirdPtfMgr.Instance.IsSupportKeyBack ( GetInstanceID())
		   && Input.GetKeyUp(KeyCode.Escape))
        {
            OnClickCancel(null);
        }
    }
    
    //隐藏
    public override bool Hide()
    {
        // An inactive object cannot run a coroutine, so in that case the click guard is reset at
        // once instead of after the animation.
        if (gameObject.activeInHierarchy == true)
        {
            // The coroutine is started by name, so the method must keep the name PlayHideAnim.
            StartCoroutine("PlayHideAnim");
        }
        else
        {
            mCanClickDecompose = true;
        }
		ThirdPtfMgr.Instance.ResetKeyCheckOnly(GetInstanceID(), gameObject.name);
        return true;
    }
    
    IEnumerator PlayHideAnim()
    {
        if (mAnimation != null)
        {
            // Stopping first makes the exit clip start from its beginning even if another clip is
            // still playing.
            mAnimation.Stop();

            selneRo.Project.Helper.UIAnimationHelper.Instance.PlayAnimation(mAnimation, mExitAnimName);

            // Waits for the full length of the clip before hiding; with no Animation component the
            // panel hides at once.
            yield return new WaitForSeconds(mAnimation[mExitAnimName].length);
        }

        mCanClickDecompose = true;
        base.Hide();
    }

    /// <summary>
    /// 设置UI（单件）
    /// </summary>
    void ShowSingleInfo()
    {
        //单个分解，有且只有1个
        if (mDecomposeList.Count == 1)
        {
            //保存宝石实例ID
            int t_InstanceID = mDecomposeList[0];
            //获取宝石实例
            GemInstanceItemInfo t_Info = TSingleton<GemSystem>.GetInstance().itemMgr.GetInstanceItemInfo(t_InstanceID);
            // Nothing is filled unless the list holds exactly one ID. An unknown instance leaves
            // the widgets showing whatever they held before.
            if (t_Info != null)
            {
                //获取宝石信息
                GemItemInfo t_ItemInfo = t_Info.GetItemInfo();
                if (t_ItemInfo != null)
                {
                    //图标-图片
                    BaseAward.SetGemIcon(mIconTex, t_ItemInfo.icon);
                    //图标-边框
                    BaseAward.SetGemFrame(mFrameTex, t_ItemInfo.icon, t_ItemInfo.level);
                    //名字
                    if (mNameLb)
                    {
                        mNameLb.text = t_ItemInfo.name;
                    }
                    //属性说明
                    if (mAttrNameLb)
                    {
                        mAttrNameLb.text = t_ItemInfo.attributeInfo.attributeName;
                    }
                    //属性值
                    if (mAttrValueLb)
                    {
                        if (t_ItemInfo.attributeInfo.addType == GemAttributeInfo.AddType.Percent)
                        {
                            // Both branches use two decimals: a value of 12.5 shows as 12.50% for
                            // Percent and as 12.50 otherwise.
                            mAttrValueLb.text = string.Format("{0}%", t_ItemInfo.attributeInfo.value.ToString("0.00"));
                        }
                        else
                        {
                            mAttrValueLb.text = string.Format("{0}", t_ItemInfo.attributeInfo.value.ToString("0.00"));
                        }
                    }
                }

                // The reward comes from the gem's static data, keyed by itemID, so it is still
                // shown when GetItemInfo returns null.
                selneRo.DataManager.Gem.GemData t_Data = TSingleton<GemSystem>.GetInstance().dataMgr.GetGemData(t_Info.itemID);
                if (t_Data != null)
                {
                    //获得的奖励
                    if (mStoneCountLb)
                    {
                        mStoneCountLb.text = t_Data.stoneCountOfDecompose.ToString();
                    }
                }
            }
        }
    }

    /// <summary>
    /// 设置UI（批量）
    /// </summary>
    void ShowGroupInfo()
    {
        //总的可获得的物品数量
        int t_Count = 0;
        //遍历分解列表，
        for(int i=0;i<mDecomposeList.Count;i++)
        {
            //获取宝石实例
            GemInstanceItemInfo t_Info = TSingleton<GemSystem>.GetInstance().itemMgr.GetInstanceItemInfo(mDecomposeList[i]);
            // IDs whose instance or gem data cannot be found add nothing. For three gems with
            // rewards of 2, 2 and 5, the label shows 9.
            if (t_Info != null)
            {
                selneRo.DataManager.Gem.GemData t_Data = TSingleton<GemSystem>.GetInstance().dataMgr.GetGemData(t_Info.itemID);
                if (t_Data != null)
                {
                    //分解宝石，可以获得谕令的数量
                    t_Count += t_Data.stoneCountOfDecompose;
                }
            }
        }

        if (mGroupStoneCountLb)
        {
            mGroupStoneCountLb.text = t_Count.ToString();
        }

        if (mGroupContentLb)
        {
            //背包中的所有【将军令】均将分解
            mGroupContentLb.text = string.Format(UIStringHelper.GetUIStringInfo(3439), mDecomposeList.Count);
        }
    }

    void OnClickCancel(GameObject go)
    {
        Hide();
    }

    /// <summary>
    /// With an empty list no request is sent and the guard stays set, so the click only closes the
    /// panel.
    /// </summary>
    void OnClickDecompose(GameObject go)
    {
        if (!mCanClickDecompose)
        {
            return ;
        }
        //分解宝石
        if (mDecomposeList.Count > 0)
        {
            // The panel's own copy of the list is handed to the decompose manager.
            TSingleton<GemSystem>.GetInstance().decomposeMgr.RequestDecompose(mDecomposeList);
            mCanClickDecompose = false;
        }
        //隐藏界面
        Hide();
    }
    #endregion
}
