/*
 * Draws one row of the league schedule, showing a match period's time span and its stage type. The
 * row has two alternative visuals, an active one and an inactive widget, and each has its own Time
 * and Type labels. ShowItemInfo writes the same text into both sets and resets the row to the
 * inactive look. After that, UpdateState only switches which visual is shown and fades finished
 * rows.
 */
using UnityEngine;
using selneRo.GameLogic.Others.LeagueSystem;
using selneRo.GameLogic.UILogic;

/// <summary>
/// 联赛赛程进度表中单项内容
/// </summary>
public class LeagueMatchProcessItem : MonoBehaviour 
{
    public enum ItemState
    {
        None,
        Doing,
        Finished,
    }

    /// <summary>
    /// Alpha for the inactive widget once a period is Finished; None restores full opacity.
    /// </summary>
    const float finishedAlpha = 0.4f;

    /// <summary>
    /// Schedule order copied from the last info passed to ShowItemInfo.
    /// </summary>
    public int orderID { get; private set; }

    //子物体
    private GameObject mActiveStateObj;
    private UIWidget mUnactiveStateWgt;
    private UILabel mUnactiveTimeLabel;
    private UILabel mUnactiveTypeLabel;

    private UILabel mActiveTimeLabel;
    private UILabel mActiveTypeLabel;

    void Awake()
    {
        // Only the two state roots come from the XData component; the four labels are found
        // beneath them by child name in InitComponent.
        XDataLeagueMatchProcessItem dataSource = this.GetComponent<XDataLeagueMatchProcessItem>();
        if (dataSource != null)
        {
            base.enabled = dataSource.enabled;
            mActiveStateObj = dataSource.activeState;
            mUnactiveStateWgt = dataSource.unactiveState;
        }
        Init();	
	}

    private void Init()
    {
        InitComponent();
    }

    /// <summary>
    /// The labels are looked up as the children "Time" and "Type" of each state root; a missing
    /// root or child leaves that label null, and later writes skip it.
    /// </summary>
    private void InitComponent()
    {
        Transform trans = transform;
        Transform child = null;
        if (mActiveStateObj != null)
        {
            Transform activeTran = mActiveStateObj.transform;

            child = activeTran.Find("Time");
            if (child)
            {
                mActiveTimeLabel = child.GetComponent<UILabel>();
            }

            child = activeTran.Find("Type");
            if (child)
            {
                mActiveTypeLabel = child.GetComponent<UILabel>();
            }
        }

        if (mUnactiveStateWgt != null)
        {
            Transform trnas = mUnactiveStateWgt.cachedTransform;

            child = trnas.Find("Time");
            if (child)
            {
                mUnactiveTimeLabel = child.GetComponent<UILabel>();
            }

            child = trnas.Find("Type");
            if (child)
            {
                mUnactiveTypeLabel = child.GetComponent<UILabel>();
            }
        }
    }

    public void ShowItemInfo(LeagueMatchProcessInfo info)
    {
        // A null info leaves the row, including orderID, unchanged.
        if (info != null)
        {
            orderID = info.orderID;
            // Resets the row to the inactive look at full opacity, the same result as
            // UpdateState(None).
            if (mActiveStateObj)
            {
                mActiveStateObj.SetActive(false);
            }

            if (mUnactiveStateWgt)
            {
                mUnactiveStateWgt.cachedGameObject.SetActive(true);
                mUnactiveStateWgt.alpha = 1;
            }

            // Both label sets get the text now, so a later state switch needs no redraw.
            SetTime(info.startTime, info.endTime);
            SetType(info.type);
        }
    }

	/// <summary>
	/// 比赛流程的三个状态
	/// </summary>
	/// <param name="state">0.无状态 1：正在比赛时间 2．已完成</param>
    public void UpdateState(ItemState state)
    {
		// None and Finished share the inactive visual and differ only in alpha: 1 for None,
		// finishedAlpha for Finished.
		if (state == ItemState.None || state == ItemState.Finished)
        {
            if(mActiveStateObj)
            {
                mActiveStateObj.SetActive(false);
            }

            if(mUnactiveStateWgt)
            {
                mUnactiveStateWgt.cachedGameObject.SetActive(true);
				if(state == ItemState.None)
				{
                    mUnactiveStateWgt.alpha = 1;
				}
				else if(state == ItemState.Finished)
				{
					//已完成
					mUnactiveStateWgt.alpha = finishedAlpha;
				}
            }
        }
		else if(state == ItemState.Doing)
        {
			//正在比赛
			if(mActiveStateObj)
            {
                mActiveStateObj.SetActive(true);
            }

            if(mUnactiveStateWgt)
            {
                mUnactiveStateWgt.cachedGameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 设置时间信息
    /// </summary>
    /// <param name="startTime"></param>
    /// <param name="endTime"></param>
    private void SetTime(System.DateTime startTime,System.DateTime endTime)
    {
        // A 24-hour hours:minutes format drops the date, so a period from 09:05 to 13:30 shows as
        // "09:05-13:30".
        string startTimeText = startTime.ToString("HH:mm");
        string endTimeText   = endTime.ToString("HH:mm");

        string result = string.Format("{0}-{1}", startTimeText, endTimeText);

        if (mUnactiveTimeLabel)
        {
            mUnactiveTimeLabel.text = result;
        }

        if (mActiveTimeLabel)
        {
            mActiveTimeLabel.text = result;
        }
    }

    private void SetType(MatchProcessType type)
    {
        // Any type other than the two handled below leaves both type labels blank.
        string result = string.Empty;

        //0.循环赛 1.淘汰赛
        if (type == MatchProcessType.RoundRobin)
        {
            result = UIStringHelper.GetUIStringInfo(3314);
        }
        else if (type == MatchProcessType.KnockoutStage)
        {
            result = UIStringHelper.GetUIStringInfo(3317);
        }

        if (mUnactiveTypeLabel)
        {
            mUnactiveTypeLabel.text = result;
        }

        if (mActiveTypeLabel)
        {
            mActiveTypeLabel.text = result;
        }
    }

}
