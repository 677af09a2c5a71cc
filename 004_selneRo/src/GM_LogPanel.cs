/*
 * Log page of the GM panel: renders logMgr.logList into one coloured NGUI label, with per-type
 * counters and toggle buttons. Every change, whether onListChanged or a toggle, rebuilds the text
 * from scratch. The counters are zeroed and the last MAX_LOG_COUNT entries are walked; each entry
 * is counted, and entries whose type is toggled off are skipped. The clear button asks logMgr to
 * clear, and the label updates only when logMgr then raises onListChanged.
 */
using UnityEngine;
using selneRo.GameLogic.GM;
using cybeZo;
using System.Collections.Generic;

public class GM_LogPanel : MonoBehaviour
{
    /// <summary>
    /// Window size: only the newest 300 entries are counted and shown.
    /// </summary>
    public const int MAX_LOG_COUNT = 300;

    private UILabel mLogLb;
    private UIScrollView mScrollView;
    private UIWidget mClearBtn;
    private UIWidget mLogBtn;
    private UILabel mLogCountLb;
    private UIWidget mWarnBtn;
    private UILabel mWarnCountLb;
    private UIWidget mErrorBtn;
    private UILabel mErrorCountLb;

    /// <summary>
    /// These counts cover the shown window, not the whole list, and include entries hidden by a
    /// toggle.
    /// </summary>
    private int mLogCount = 0;
    private int mWarnCount = 0;
    private int mErrorCount = 0;

    /// <summary>
    /// All three types start visible, and each flag is flipped by its own button.
    /// </summary>
    private bool mIsShowLog = true;
    private bool mIsShowWarn = true;
    private bool mIsShowError = true;

    private void Awake()
    {
        XDataGM_LogPanel xData = GetComponent<XDataGM_LogPanel>();

        if (xData != null)
        {
            this.enabled = xData.enabled;
            this.mLogLb = xData.log;
            this.mScrollView = xData.scrollView;
            this.mClearBtn = xData.clearBtn;
            this.mLogBtn = xData.logBtn;
            this.mLogCountLb = xData.logCount;
            this.mWarnBtn = xData.warnBtn;
            this.mWarnCountLb = xData.warnCount;
            this.mErrorBtn = xData.errorBtn;
            this.mErrorCountLb = xData.errorCount;
        }
        Init();
    }

    private void Init()
    {
    	InitComponent();
        AddListener();
        // Draws whatever logMgr already holds when the page wakes, before any change event
        // arrives.
        ShowLog();
    }

    private void OnDestroy()
    {
        RemoveListener();
    }

    private void InitComponent()
    {
        if (mClearBtn != null)
        {
            UIEventListener.Get(mClearBtn.cachedGameObject).onClick = OnClickClear;
        }

        if (mLogBtn != null)
        {
            UIEventListener.Get(mLogBtn.cachedGameObject).onClick = OnClickLog;
        }

        if (mWarnBtn)
        {
            UIEventListener.Get(mWarnBtn.cachedGameObject).onClick = OnClickWarn;
        }

        if (mErrorBtn)
        {
            UIEventListener.Get(mErrorBtn.cachedGameObject).onClick = OnClickError;
        }
    }

    private void AddListener()
    {
        GMManager.GetInstance().logMgr.onListChanged += OnLogListChanged;
    }

    private void RemoveListener()
    {
        GMManager.GetInstance().logMgr.onListChanged -= OnLogListChanged;
    }

    private void OnLogListChanged()
    {
        ShowLog();
    }

    private void ShowLog()
    {
        List<GMDefine.LogParam> curList = GMManager.GetInstance().logMgr.logList;

        if (curList != null)
        {
            // The counters restart at zero because CountType adds to them during the walk that
            // follows; without this reset, each redraw would double them.
            ClearCount();
            ShowLogList(curList);
        }
    }

    private void ShowLogList(List<GMDefine.LogParam> list)
    {
        if (list == null)
        {
            return;
        }

        string result = string.Empty;
        int listCount = list.Count;
		// Example: 450 entries give a startIndex of 150, so indices 150 to 449 are drawn; 120
		// entries give 0.
		int startIndex = listCount <= MAX_LOG_COUNT ? 0 : listCount - MAX_LOG_COUNT;
		
		for(int i = startIndex; i < listCount; i++)
		{
            // Counting comes before the filter so that a hidden type still shows its count.
            CountType(list[i].type);

            if (!CouldShowTheTypeLog(list[i].type))
            {
                continue;
            }
			
			result += ConvertToString(list[i]);
			// Entries are separated by a blank line.
			result += "\n\n";
		}

        if (mLogLb)
        {
            mLogLb.text = result;
        }

        MoveToButtom();
    }

    private string ConvertToString(GMDefine.LogParam param)
    {
        string result = string.Empty;
        Color curColor = GetLogColor(param.type);
        // NGUI colour markup wraps the entry as [rrggbb]...[-], so the label draws it in that
        // colour and then restores the previous one.
        result += "[" + NGUIText.EncodeColor(curColor) + "]";
        // IDs are shown one-based, so ID 0 prints as "1.".
        result += (param.ID + 1) + ".";
        result += " " + param.log;
        result += "[-]";

        return result;
    }

    private Color GetLogColor(LogType type)
    {
        // Exception shares red with Error; Assert and any other type fall through to white.
        if (type == LogType.Error || type == LogType.Exception)
        {
            return Color.red;
        }
        else if (type == LogType.Warning)
        {
            return Color.yellow;
        }
        else if (type == LogType.Log)
        {
            return Color.white;
        }

        return Color.white;
    }

    private bool CouldShowTheTypeLog(LogType type)
    {
        if (type == LogType.Error || type == LogType.Exception)
        {
            return mIsShowError;
        }
        else if (type == LogType.Log)
        {
            return mIsShowLog;
        }
        else if (type == LogType.Warning)
        {
            return mIsShowWarn;
        }

        // Types without a toggle, such as Assert, are always shown.
        return true;
    }

    private void CountType(LogType type)
    {
        // Assert matches no branch here, so it is displayed but counted under no label.
        if (type == LogType.Error || type == LogType.Exception)
        {
            mErrorCount++;

            if (mErrorCountLb)
            {
                mErrorCountLb.text = mErrorCount.ToString();
            }
        }
        else if (type == LogType.Log)
        {
            mLogCount++;

            if (mLogCountLb)
            {
                mLogCountLb.text = mLogCount.ToString();
            }
        }
        else if (type == LogType.Warning)
        {
            mWarnCount++;

            if (mWarnCountLb)
            {
                mWarnCountLb.text = mWarnCount.ToString();
            }
        }
    }

    private void ClearCount()
    {
        mLogCount = 0;

        if (mLogCountLb)
        {
            mLogCountLb.text = mLogCount.ToString();
        }

        mErrorCount = 0;

        if (mErrorCountLb)
        {
            mErrorCountLb.text = mErrorCount.ToString();
        }

        mWarnCount = 0;

        if (mWarnCountLb)
        {
            mWarnCountLb.text = mWarnCount.ToString();
        }
    }

    private void OnClickClear(GameObject go)
    {
        GMManager.GetInstance().logMgr.ClearLog();
    }

    private void OnClickLog(GameObject go)
    {
        mIsShowLog = !mIsShowLog;

        if (mLogBtn)
        {
            // A hidden type's button is dimmed to 0.3 alpha; a shown type's button is fully
            // opaque.
            mLogBtn.alpha = mIsShowLog ? 1.0f : 0.3f;
        }

        ShowLog();
    }

    private void OnClickWarn(GameObject go)
    {
        mIsShowWarn = !mIsShowWarn;

        if (mWarnBtn)
        {
            mWarnBtn.alpha = mIsShowWarn ? 1.0f : 0.3f;
        }

        ShowLog();
    }

    private void OnClickError(GameObject go)
    {
        mIsShowError = !mIsShowError;

        if (mErrorBtn)
        {
            mErrorBtn.alpha = mIsShowError ? 1.0f : 0.3f;
        }

        ShowLog();
    }

    private void MoveToButtom()
    {
        if (mScrollView != null)
        {
            // The position is reset first, then a vertical drag amount of 1 brings the newest
            // entry into view at the bottom, but only when the text overflows.
            mScrollView.ResetPosition();

            if (mScrollView.shouldMoveVertically)
            {
                mScrollView.SetDragAmount(0.0f, 1.0f, false);
            }
        }
    }
}
