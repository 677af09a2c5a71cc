/*
 * Panel for sending user suggestions of one SuggestType. It lists suggestion texts from
 * UserSuggestSystem in labels, lets the player tick matching toggles and type free text, and
 * commits both. Show(type) stores the type, shows the panel and fills the labels. A
 * SuggestData_Updated event refills the labels, and SuggestData_CommitSuccess clears the toggles
 * and the input. Labels, toggles and cached IDs share indices, so toggle i selects the ID of
 * suggestion i. Listeners are added in Initialize and removed in OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.Others.UserSuggestSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;

public class UserSuggestPage : NGUIBasePanel
{
	/// <summary>
	/// Limit on the input's byte count as measured by UIHelper.GetStringByteCount, not on its
	/// character count.
	/// </summary>
	private const 	int 		MaxInputByteCount = 200;

	private 	UILabel[] 			mContentsLb;
	private 	UIToggle[] 			mMarks;
	private 	UIInput 			mInput;
	private 	GameObject 			mCommitBtn;

	/// <summary>
	/// ID of the suggestion shown at each index, one slot per toggle, so GetSelectedOptions can map
	/// a ticked toggle to its ID.
	/// </summary>
	private 	uint[] 				mCachedIDs;

    public SuggestType type
    {
        get;
        private set;
    }

#region 初始化以及销毁

	protected override void Awake()
	{

        XDataUserSuggestPage data = GetComponent<XDataUserSuggestPage>();
        if (data != null)
        {
            enabled = data.enabled;
            mContentsLb = data.contents;
            mMarks = data.marks;
            mInput = data.input;
            mCommitBtn = data.commitBtn;
           
        }
		// Sized from mMarks. GetSelectedOptions relies on this equal length when it indexes mMarks
		// by the length of mCachedIDs.
		if (mMarks != null)
		{
			mCachedIDs = new uint[mMarks.Length];
		}
		// The fields are copied from the XData component before base.Awake runs.
		base.Awake();
	}

	protected 	override 	void 				Initialize()
	{
		base.Initialize();
		InitComponent();
		AddListener();
	}

    protected override void OnDestroy()
    {
        RemoveListener();
        base.OnDestroy();
    }

    private void InitComponent()
    {
        if (mCommitBtn)
        {
            UIEventListener.Get(mCommitBtn).onClick = OnClickCommit;
        }
    }

    private void AddListener()
    {
        cybeZo.TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.SuggestData_Updated, OnNotifySuggestDataUpdated);
        cybeZo.TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.SuggestData_CommitSuccess, OnNotifyCommitSuccess);
    }

    private void RemoveListener()
    {
        cybeZo.TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.SuggestData_Updated, OnNotifySuggestDataUpdated);
        cybeZo.TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.SuggestData_CommitSuccess, OnNotifyCommitSuccess);
    }


#endregion 初始化以及销毁

	public void Show(SuggestType type)
	{
        this.type = type;
        Show();
        UpdateSuggestData();
	}

    /// <summary>
    /// Closes only if the panel is showing the given type, so a hide request for another type
    /// leaves it open.
    /// </summary>
    public void Hide(SuggestType type)
    {
        if (this.type == type)
        {
            Hide();
        }
    }

#region 事件回调

	private void OnNotifySuggestDataUpdated(object param)
	{
		UpdateSuggestData();
	}

	private void OnNotifyCommitSuccess(object param)
	{
		ResetPageContent();
	}

#endregion 事件回调

#region  内容更新

    private void UpdateSuggestData()
    {
        UpdateSuggestData(type);
    }

	private void UpdateSuggestData(SuggestType suggestType)
	{
        List<SuggestData> selectList = cybeZo.TSingleton<UserSuggestSystem>.GetInstance().GetSuggestList(suggestType);
        if (selectList != null)
        {
            // Every label is written. For example, with 4 labels and 2 suggestions, labels 0 and 1
            // get texts and labels 2 and 3 are cleared. A null list leaves the labels and IDs as
            // they were.
            for (int i = 0; i < mContentsLb.Length; i++)
            {
                if (selectList.Count > i)
                {
                    mContentsLb[i].text = selectList[i].Content;
                }
                else
                {
                    mContentsLb[i].text = string.Empty;
                }
            }

            for (int i = 0; i < selectList.Count; i++)
            {
                // Suggestions beyond the number of toggles get no cached ID.
                if (mCachedIDs.Length <= i)
                {
                    break;
                }
                mCachedIDs[i] = selectList[i].ID;
            }
        }
	}

	private void ResetPageContent()
	{
		// Runs on the commit-success event, so the form empties only after the system reports
		// success.
		for (int i = 0; i < mMarks.Length; i++)
		{
			mMarks[i].value = false;
		}
		mInput.value = string.Empty;
	}
#endregion 内容更新

#region 点击事件

	private void OnClickCommit(GameObject go)
	{
		List<uint> selectOptions = GetSelectedOptions();
		string inputValue = string.Empty;
		if (mInput != null)
		{
			inputValue = mInput.value;
		}
		// A commit needs at least one ticked option or some text; otherwise a message is shown and
		// nothing is sent.
		if (selectOptions.Count == 0 && string.IsNullOrEmpty(inputValue))
		{
			PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIHelper.getString(428), MessageTipType.Default);
			return;
		}
		// Input over the byte limit also stops the commit with a message.
		if (UIHelper.GetStringByteCount(inputValue) > MaxInputByteCount)
		{
			PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(string.Format("{0}\n{1}{2}", UIHelper.getString(429), 100, UIHelper.getString(430)), MessageTipType.Default);
			return;
		}
        cybeZo.TSingleton<UserSuggestSystem>.GetInstance().CommitSuggestion(type, selectOptions, inputValue);
	}
#endregion 点击事件

	private List<uint> GetSelectedOptions()
	{
		var selectOptions = new List<uint>();
		// Returns IDs in toggle order, or an empty list when nothing is ticked.
		for (int i = 0, cnt = mCachedIDs.Length; i < cnt; i++)
		{
			if (mMarks[i].value)
			{
				selectOptions.Add(mCachedIDs[i]);
			}
		}
		return selectOptions;
	}
}
