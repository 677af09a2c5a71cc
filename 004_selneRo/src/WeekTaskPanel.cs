/*
 * Shows a vertically scrolling list of weekly task rewards in an NGUI panel, with the item nearest
 * the centre highlighted. Awake copies the scene references from an XDataWeekTaskPanel component,
 * and Init hooks the panel's clip-move event and the grid's UICenterOnChild callbacks. DelayInit
 * activates every item object, waits one frame, binds reward data to each item and collects the
 * WeekTaskItem list. OnMove then uses that list to reshape every item through the curve while
 * scrolling. When centring ends, OnCenterFinished shows the score tag, lights the particle on the
 * item reported by OnNotifyCenter, and may play a sound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using cybeZo;
using selneRo.DataManager.Others;
using selneRo.GameLogic.Others.PackageSystem;
using galvaTra.Audio;

public class WeekTaskPanel : MonoBehaviour
{

    private AnimationCurve mCurve;

    private GameObject mScoreTag;
    private UILabel mScoreLb;
    private UILabel mTotalScoreLb;

    private UIPanel mPanel;
    private List<GameObject> mTaskList;
    private List<WeekTaskItem> mTaskItemList = new List<WeekTaskItem>();

    private Vector2 mClipOffset;

    private float mCenter;
    private float mShowHeight;
    private float mAudioTimer = 0;
   
    private bool mIsFirst = true;
    private UIGrid mGrid;
    private UICenterOnChild mCenterComponent;
    private GameObject mTempCenterObj;

    private void Awake()
    {
        XDataWeekTaskPanel XD = GetComponent<XDataWeekTaskPanel>();
        if (XD != null)
        {
            // Copies the enabled flag from the data component, so the panel is disabled whenever
            // that component is.
            enabled = XD.enabled;

            mCurve = XD.curve;

            mScoreTag = XD.scoreTag;
            mScoreLb = XD.score;
            mTotalScoreLb = XD.totalScore;

            mPanel = XD.panel;
            mTaskList = XD.taskItems;
        }

        Init();
    }

    private void Init()
    {
        if (mPanel != null)
        {
            mPanel.onClipMove = OnMove;
            // The clip region's centre Y is the reference point that OnMove measures each item's
            // offset from.
            mCenter = mPanel.baseClipRegion.y;

            mGrid = UITools.GetUIComponent<UIGrid>(mPanel.cachedTransform, "Grid");
            if (mGrid != null)
            {
                // The normalising span is two cell heights, so an item one cell from the centre
                // moves f by 0.5; for example, a 100 cell height gives a span of 200. Without a
                // grid this stays 0.
                mShowHeight = mGrid.cellHeight * 2;
                mCenterComponent = mGrid.GetComponent<UICenterOnChild>();
                if (mCenterComponent != null)
                {
                    mCenterComponent.onFinished = this.OnCenterFinished;
                    mCenterComponent.onCenter = OnNotifyCenter;
                }
            }
        }

        // Unity cannot start a coroutine on an inactive GameObject, so DelayInit runs only if the
        // panel is already active when it wakes.
        if (gameObject.activeSelf)
            StartCoroutine("DelayInit");
    }

    IEnumerator DelayInit()
    {
        List<WeekTaskAwardData> mAwardData = TSingleton<PackageSystem>.GetInstance().everydayTaskMgr.TaskWeekAwardList;
		if(mTaskList!=null){
	        for (int i = 0, imax = mTaskList.Count; i < imax; i++)
	        {
	            GameObject go = mTaskList[i];
	            if (go != null)
	            {
	                go.SetActive(true);
	            }
	        }
	
	        // The WeekTaskItem components are read only after the objects activated above have had
	        // a frame.
	        yield return new WaitForEndOfFrame();
	
	        for (int i = 0, imax = mTaskList.Count; i < imax; i++)
	        {
	            GameObject go = mTaskList[i];
	            if (go != null)
	            {
	                WeekTaskItem item = go.GetComponent<WeekTaskItem>();
	
	                if (item != null)
	                {
	                    if (i < mAwardData.Count)
	                    {
	                        // Data is bound only when the entry's ID equals its list index; other
	                        // items keep their current display.
	                        if (i == mAwardData[i].ID)
	                        {
	                            item.ShowInfo(mAwardData[i]);
	                        }
	                    }
	                    // Every item with a WeekTaskItem is added, whether or not it got data, so
	                    // OnMove animates it anyway.
	                    mTaskItemList.Add(item);
	                }
	            }
	        }
		}
    }

    /// <summary>
    /// Rebinds the reward data each time the panel is enabled, using the same index-equals-ID rule
    /// as DelayInit.
    /// </summary>
    public void OnEnable()
    {

        List<WeekTaskAwardData> mAwardData = TSingleton<PackageSystem>.GetInstance().everydayTaskMgr.TaskWeekAwardList;

        for (int i = 0, imax = mTaskList.Count; i < imax; i++)
        {
            GameObject go = mTaskList[i];
            if (go != null)
            {
                WeekTaskItem item = go.GetComponent<WeekTaskItem>();

                if (item != null && i < mAwardData.Count)
                {
                    if (i == mAwardData[i].ID)
                    {
                        item.ShowInfo(mAwardData[i]);
                    }
                }
            }
        }
    }

    private void OnDisable()
    {
        // With this reset, the first centring after each re-enable stays silent.
        mIsFirst = true;
    }

    private void OnMove(UIPanel panel)
    {
        mClipOffset = panel.clipOffset;

		if(mTaskItemList!=null){
	        for (int i = 0, imax = mTaskItemList.Count; i < imax; i++)
	        {
	            WeekTaskItem it = mTaskItemList[i];
	
	            if (it != null)
	            {
	                // Example: clip offset 0, item offset from centre -100, span 200 gives f =
	                // 100/200 + 0.5 = 1; an item exactly at the offset gives 0.5.
	                float f = (mClipOffset.y - (it.y - mCenter)) / mShowHeight + 0.5f;
	
	                it.UpdateShow(mCurve.Evaluate(f));
	                // Particles stay off while scrolling; OnCenterFinished turns on only the
	                // centred item's particle.
	                it.SetParticle(false);
	            }
	        }
		}

        // The score tag is hidden during movement and shown again when centring finishes.
        UITools.SetActive(mScoreTag, false);
    }

    private void OnCenterFinished()
    {
        if (!mIsFirst)
        {
            // The sound plays at most once per second of game time.
            if (Time.time - mAudioTimer > 1)
            {
                TSingleton<AudioController>.GetInstance().PlayAudio(3994);
                mAudioTimer = Time.time;
            }
        }
        else
        {
            mIsFirst = false;
        }

        UITools.SetActive(mScoreTag, true);
        // mTempCenterObj was set by OnNotifyCenter when centring began on that child.
        if (mTempCenterObj != null)
        {
            WeekTaskItem item = mTempCenterObj.GetComponent<WeekTaskItem>();
            if (item != null)
                item.SetParticle(true);
        }
    }

    private void OnNotifyCenter(GameObject go)
    {
        mTempCenterObj = go;
    }

    /// <summary>
    /// Lets other code scroll the list to a given item; UICenterOnChild then fires the onCenter and
    /// onFinished callbacks wired in Init.
    /// </summary>
    public void OnCenterItem(Transform item)
    {
        if (mCenterComponent != null)
        {
            mCenterComponent.CenterOn(item);
        }
    }
}
