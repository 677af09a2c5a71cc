/*
 * Displays one gem in the decomposition list and turns clicks into either a single decomposition
 * or a change to the batch selection. ShowItem fills the icon, frame, name, attribute and reward
 * widgets from GemSystem's item and data managers, tinting background and text by gem type, and
 * clears them when given a null gem. mSelectState, which is set from outside through
 * SetSelectState, decides what OnClick does. In NoSelect a click opens GemDecomposeConfirmPanel
 * for this gem alone. In the two batch states a click adds or removes the gem's instance ID on
 * GemDecomposePanel and flips the check mark.
 */
using UnityEngine;
using System.Collections.Generic;
using selneRo.GameLogic.Others.GemSystem;
using cybeZo;

/// <summary>
/// 宝石分解列表子项
/// </summary>
public class GemDecomposeItem : MonoBehaviour
{
    #region Define
    /// <summary>
    /// 子项状态
    /// </summary>
    public enum SelectState
    {
        //非批量操作，未选中（点击单个分解，点击界面切换批量分解列表）
        NoSelect,
		//批量分解子项，未选中（点击界面切换成非批量操作）
		Batch_NoSelect,
        //批量分解子项，已选中（点击切换成非批量操作）
        Batch_YesSelect,
    }
    #endregion

    #region Member property

    /// <summary>
    /// Widget references come from XDataGemDecomposeItem in InitXData; any reference left null is
    /// skipped when the row is filled or reset.
    /// </summary>
    private UITexture mIconTex;
    private UITexture mFrameTex;
    private UILabel mNameLb;
    private UILabel mAttrValueLb;
    private UILabel mAttrNameLb;
    private UILabel mStoneCountLb;

    //未选中状态对象
    private GameObject mBatchSelect_NoObj;
    //已选中状态对象
    private GameObject mBatchSelect_YesObj;

    //宝石背景图案
    private UISprite mGemBgSp;

    //宝石分解界面
    private GemDecomposePanel mDecomposePanel;

    //当前子项状态
    private SelectState mSelectState = SelectState.NoSelect;

    //子项对应的宝石实例数据
    private GemInstanceItemInfo mInsItem = null;

    /// <summary>
    /// Reused for every single-decompose click and holds only this gem's ID; the confirm panel
    /// copies it in Show.
    /// </summary>
    private List<int> mDecomposeList = new List<int>();
    #endregion

    #region Function

    /// <summary>
    /// Looks up widgets once, when Unity wakes the component.
    /// </summary>
    void Awake()
    {
        Init();
    }

    void Init()
    {
        InitXData();
        InitComponent();
    }

    private void InitXData()
    {
        XDataGemDecomposeItem t_Data = GetComponent<XDataGemDecomposeItem>();

        if (t_Data != null)
        {
            enabled = t_Data.enabled;

            mIconTex = t_Data.icon;
            mFrameTex = t_Data.frame;
            mNameLb = t_Data.name;
            mAttrValueLb = t_Data.attrValue;
            mAttrNameLb = t_Data.attrName;
            mStoneCountLb = t_Data.stoneCount;
        }
    }
    private void InitComponent()
    {
        Transform t_Trans = transform;
        // These paths are relative to the row prefab; when Bg is not found, the background tint in
        // ShowItem is skipped.
        mBatchSelect_NoObj = UITools.GetUIGameObject(t_Trans, "Animation/Select/No");
        mBatchSelect_YesObj = UITools.GetUIGameObject(t_Trans, "Animation/Select/Yes");

        mGemBgSp = UITools.GetUIComponent<UISprite>(t_Trans, "Animation/Icon/Bg");
    }

    /// <summary>
    /// 显示宝石实例信息
    /// </summary>
    /// <param name="info">宝石实例</param>
    public void ShowItem(GemInstanceItemInfo info)
    {
        // The list panel is found on first use and cached. Batch clicks in OnClick are ignored
        // while it is null.
        if (mDecomposePanel == null)
        {
            mDecomposePanel = PlayerUIManager.UIManager.Instance.GetPanelWithType<GemDecomposePanel>();
        }
        // A null gem clears the row, including the batch check marks and mInsItem, but keeps
        // mSelectState unchanged.
        if (info == null)
        {
            mInsItem = null;
            //重置UI
            ResetUI();
            return;
        }
        mInsItem = info;
        // Display data is looked up by itemID. If it is missing, only the reward label below is
        // filled, and the earlier icon and texts stay.
        GemItemInfo t_ItemInfo = TSingleton<GemSystem>.GetInstance().itemMgr.GetItemInfo(info.itemID);
        
        if (t_ItemInfo != null)
        {
            //图标-图片
            BaseAward.SetGemIcon(mIconTex, t_ItemInfo.icon);
            //图标-边框
            BaseAward.SetGemFrame(mFrameTex, t_ItemInfo.icon, t_ItemInfo.level);
            //获得底图颜色
            Color t_BackColor = GemBackgroundColor((int)t_ItemInfo.type);
            //设置底图颜色
            if (mGemBgSp)
            {
                // The same type number selects matching entries in GemBackgroundColor and
                // GemTextColor, so background and text colors stay paired.
                mGemBgSp.color = t_BackColor;
            }
            //获取文字颜色
            Color t_TextColor = GemTextColor((int)t_ItemInfo.type);
            //名字
            if (mNameLb)
            {
                mNameLb.text = t_ItemInfo.name;
                //设置文字颜色
                mNameLb.color = t_TextColor;
            }
            //属性说明
            if (mAttrNameLb)
            {
                mAttrNameLb.text = t_ItemInfo.attributeInfo.attributeName;
                //设置文字颜色
                mAttrNameLb.color = t_TextColor;
            }
            //属性值
            if (mAttrValueLb)
            {
                if (t_ItemInfo.attributeInfo.addType == GemAttributeInfo.AddType.Percent)
                {
                    // A value of 5 becomes 5.00% for Percent and 5.00 for any other add type.
                    mAttrValueLb.text = string.Format("{0}%", t_ItemInfo.attributeInfo.value.ToString("0.00"));
                }
                else
                {
                    mAttrValueLb.text = string.Format("{0}", t_ItemInfo.attributeInfo.value.ToString("0.00"));
                }
            }
        }

        // The reward count is read from gem data independently of the display info above.
        selneRo.DataManager.Gem.GemData t_Data = TSingleton<GemSystem>.GetInstance().dataMgr.GetGemData(info.itemID);
        if (t_Data != null)
        {
            //获得的奖励
            if (mStoneCountLb)
            {
                mStoneCountLb.text = t_Data.stoneCountOfDecompose.ToString();
            }
        }
    }

    /// <summary>
    /// 重置UI
    /// </summary>
    void ResetUI()
    {
		// Both check marks are hidden here without touching mSelectState; SetSelectState redraws
		// the marks only when the state actually changes.
		if (mIconTex) mIconTex.mainTexture = null;
		if (mFrameTex) mFrameTex.mainTexture = null;
        if (mNameLb) mNameLb.text = string.Empty;
        if (mAttrValueLb) mAttrValueLb.text = string.Empty;
        if (mAttrNameLb) mAttrNameLb.text = string.Empty;
        if (mStoneCountLb) mStoneCountLb.text = string.Empty;

		UITools.SetActive(mBatchSelect_NoObj, false);
		UITools.SetActive(mBatchSelect_YesObj, false);
    }

	/// <summary>
	/// 设置选中状态。非批量/批量_未选中/批量_已选中
	/// </summary>
	/// <param name="state"></param>
    public void SetSelectState(SelectState state)
    {
        // Setting the current state again does nothing. NoSelect hides both marks, and each batch
        // state shows only its own mark.
        if (mSelectState != state)
        {
            mSelectState = state;
			UITools.SetActive(mBatchSelect_NoObj, mSelectState == SelectState.Batch_NoSelect);
			UITools.SetActive(mBatchSelect_YesObj, mSelectState == SelectState.Batch_YesSelect);
        }
    }

	/// <summary>
	/// Gem背景色
	/// </summary>
	/// <param name="type"></param>
	/// <returns></returns>
	public static Color32 GemBackgroundColor(int type)
	{
		// Types outside 1 to 4 fall back to the type 1 color. Every background uses alpha 132 of
		// 255, so it is partly transparent.
		switch (type)
		{
			case 1:
				return new Color32(236, 33, 33, 132); //EC2121
			case 2:
				return new Color32(24, 32, 184, 132); //1820B8
			case 3:
				return new Color32(22, 188, 44, 132); //16BC2C
			case 4:
				return new Color32(227, 8, 221, 132); //E308DD
			default:
				return new Color32(236, 33, 33, 132); //默认为普通宝石背景色
		}
	}

	/// <summary>
	/// Gem文字颜色
	/// </summary>
	/// <param name="type"></param>
	/// <returns></returns>
	public static Color32 GemTextColor(int type)
	{
		// Text colors are fully opaque and use the same fallback to the type 1 color for unknown
		// types.
		switch (type)
		{
			case 1:
				return new Color32(255, 146, 146, 255); //FF9292
			case 2:
				return new Color32(146, 172, 255, 255); //92ACFF
			case 3:
				return new Color32(140, 245, 163, 255); //8CF5A3
			case 4:
				return new Color32(255, 146, 244, 255); //FF92F4
			default:
				return new Color32(255, 146, 146, 255);  //默认为普通宝石文字色
		}
	}

	/// <summary>
	/// 列表子项点击
	/// NoSelect - 非批量：分解宝石
	/// Batch_NoSelect - 批量：选中，SetSelectState控制当前状态
	/// Batch_YesSelect - 批量：取消选中，SetSelectState控制当前状态
	/// </summary>
	private void OnClick()
    {
        // Called by name as a click message, so renaming this method stops clicks from reaching
        // the row.
        switch (mSelectState)
        {
            case SelectState.NoSelect:
                
                {
                    if (mInsItem != null)
                    {
                        // The shared list is rebuilt with just this gem before the confirm panel
                        // opens in the Single layout, so an ID from a previous click never carries
                        // over; with no gem shown the click does nothing.
                        mDecomposeList.Clear();
                        mDecomposeList.Add(mInsItem.instanceID);
                        //打开分解确认框
                        PlayerUIManager.UIManager.Instance.GetPanel<GemDecomposeConfirmPanel>(
                            selneRo.Project.Assets.Scripts.DataManager.UIPrefabManager.UIDefine["GemDecomposeConfirmPanel"]
                            , true).Show(GemDecomposeConfirmPanel.PanelType.Single, mDecomposeList);
                    }
                    
                }

                break;
            case SelectState.Batch_NoSelect:
                //添加批量分解
                {
                    if (mDecomposePanel != null && mInsItem != null)
                    {
                        // The ID is registered with the list panel before the mark flips. Both
                        // steps are skipped when the panel or gem is missing, which keeps the
                        // panel's batch and the marks in step.
                        mDecomposePanel.AddBatch(mInsItem.instanceID);
                        SetSelectState(SelectState.Batch_YesSelect);
                    }
                }
                break;
            case SelectState.Batch_YesSelect:
                //移除批量分解
                {
                    if (mDecomposePanel != null && mInsItem != null)
                    {
                        // Removes this gem from the batch and returns to the unchecked mark; the
                        // next click adds it back.
                        mDecomposePanel.RemoveBatch(mInsItem.instanceID);
                        SetSelectState(SelectState.Batch_NoSelect);
                    }
                }
                break;
        }
    }
    #endregion
}
