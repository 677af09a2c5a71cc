/*
 * Drives a looping banner carousel built on NGUI's UIWrapContent and UIScrollView. Show stores the
 * TextureInfo array, enables the wrap content (kept disabled from initialization until data
 * arrives), allows dragging only for two or more banners and starts automatic page turning.
 * OnInitItem maps each recycled child to a banner by index. DelayTurnPage slides the scroll view
 * one panel width or height at a time, pausing autoTurnPageWaitTime seconds between pages. A drag
 * or an item press stops the coroutine, and the end of movement or the release starts it again.
 */
using System.Collections;
using UnityEngine;
using selneRo.GameLogic.UILogic;

public class TextureWrapContentPanel : NGUIBasePanel
{
    private float _autoTurnPageSpeed = 1;
    private int _autoTurnPageWaitTime = 0;

    public UIWrapContent wrapContent { get; private set; }
    public UIScrollView scrollView { get; private set; }

    //X秒后自动翻页, 该值表示翻页等待时间：>0表示有该功能
    public int autoTurnPageWaitTime
    {
        get
        {
            return _autoTurnPageWaitTime;
        }
        set
        {
            if (_autoTurnPageWaitTime != value)
            {
                _autoTurnPageWaitTime = value;
                UpdateAutoPlayWaitTime();
            }
        }
    }

    //自动翻页速度（表示翻页完毕需要的时间，需要固定且稳定）
    public float autoTurnPageSpeed
    {
        get
        {
            return _autoTurnPageSpeed;
        }
        set
        {
            if (_autoTurnPageSpeed != value)
            {
                _autoTurnPageSpeed = value;

                // The speed is clamped to at most the wait time, and a non-positive result becomes
                // 1. For example, wait 3 with value 5 gives 3, while wait 0 with value 5 gives 0
                // and then 1.
                if (_autoTurnPageSpeed > autoTurnPageWaitTime)
                {
                    _autoTurnPageSpeed = autoTurnPageWaitTime;
                }

                if (_autoTurnPageSpeed <= 0)
                {
                    _autoTurnPageSpeed = 1f;
                }

                UpdateAutoPlayWaitTime();
            }
        }
    }

    //当前图片数量不少于2才能拖动
    public bool canDrag
    {
        get
        {
            return mLength >= 2;
        }
    }

    protected override void Initialize()
    {
        base.Initialize();

        InitXData();

        AddListener();
    }



    protected override void OnDestroy()
    {
        RemoveListener();
        base.OnDestroy();
    }

    private void InitXData()
    {
        XDataTextureWrapContentPanel lXData = this.GetComponent<XDataTextureWrapContentPanel>();
        if (null != lXData)
        {
            enabled = lXData.enabled;

            wrapContent = lXData.wrap;
            scrollView = lXData.scrollView;
            autoTurnPageWaitTime = lXData.autoTurnPageWaitTime;

            if (wrapContent)
            {
                // Kept disabled until Show supplies the array; CanAutoTurnPage also stays false
                // while it is off.
                wrapContent.enabled = false;
                mCenter = wrapContent.GetComponent<UICenterOnChild>();
            }

            if (scrollView)
            {
                scrollView.onDragStarted = OnDragStarted;
                scrollView.onStoppedMoving = OnStoppedMoving;
            }
        }
    }

    /// <summary>
    /// 绑定事件
    /// </summary>
    private void AddListener()
    {
        if (null != wrapContent)
        {
            wrapContent.onInitializeItem += OnInitItem;
        }
    }

    /// <summary>
    /// 移除事件
    /// </summary>
    private void RemoveListener()
    {
        if (null != wrapContent)
        {
            wrapContent.onInitializeItem -= OnInitItem;
        }
    }

    void OnInitItem(GameObject go, int wrapIndex, int realIndex)
    {
        TextureWrapContentItem item = go.GetComponent<TextureWrapContentItem>();
        if (item == null || mLength <= 0)
        {
            return;
        }

        // C# remainders keep the sign of the dividend, so negative real indexes from scrolling
        // backwards are wrapped. For example, mLength 3 and realIndex -4 give -1, then 2.
        int iIndex = realIndex % mLength;

        if (iIndex < 0)
        {
            iIndex += mLength;
        }

        item.ShowInfo(mTexInfoArray[iIndex]);

        item.index = iIndex;
    }

    public struct TextureInfo
    {
        public HttpTextureManager.HttpDownLoadType type;
        public string url;
        public string name;
        public int buttonJump;
    }

    private TextureInfo[] mTexInfoArray;
    private int mLength;
    private Vector3 mRelative = Vector3.zero;
    private Vector3 mTarget = Vector3.zero;
    private bool mCanAutoTurnPage = true;
    private Transform mSvTrans;
    private UICenterOnChild mCenter;

    public void Show(TextureInfo[] texInfo)
    {
        if(texInfo == null)
        {
            return;
        }

        base.Show();

        mTexInfoArray = texInfo;
        mLength = mTexInfoArray.Length;

        if (wrapContent)
        {
            wrapContent.enabled = true;
        }

        if (scrollView != null)
        {
            scrollView.enabled = canDrag;
        }

        UpdateAutoPlayWaitTime();
    }

    #region 拖动事件监听
    private void OnDragStarted()
    {
        StopAutoTurnPage();
    }

    private void OnStoppedMoving()
    {
        StartAutoTurnPage();
    }
    #endregion

    /// <summary>
    /// 暂停翻页
    /// </summary>
    public void StopAutoTurnPage()
    {
        StopCoroutine("DelayTurnPage");
    }

    /// <summary>
    /// 持续播放
    /// </summary>
    public void StartAutoTurnPage()
    {
        if (CanAutoTurnPage())
        {
            // The target is one page from the current position, so mSvTrans must already be cached
            // by UpdateAutoPlayWaitTime. Any running turner is stopped before the new one starts,
            // so only one runs at a time.
            mTarget = mSvTrans.localPosition + mRelative;
            StopCoroutine("DelayTurnPage");
            StartCoroutine("DelayTurnPage");
        }
    }

    /// <summary>
    /// 当前可不可以自动翻页
    /// </summary>
    /// <returns></returns>
    public bool CanAutoTurnPage()
    {
        // Needs at least two banners, a wrap content that exists and is enabled, and a positive
        // wait time.
        return canDrag && wrapContent != null && wrapContent.enabled && autoTurnPageWaitTime > 0;
    }

    /// <summary>
    /// 刷新自动翻页参数
    /// </summary>
    private void UpdateAutoPlayWaitTime()
    {
        // Called from both property setters and from Show. Before Show the wrap content is
        // disabled, so the calls made during initialization only stop the coroutine.
        if (!CanAutoTurnPage())
        {
            StopAutoTurnPage();
            return;
        }

        if (scrollView && scrollView.panel)
        {
            if (mSvTrans == null)
            {
                mSvTrans = scrollView.panel.cachedTransform;
            }

            // One page step is the panel size: on a horizontal view the scroll view moves by minus
            // the panel width on x, otherwise by plus its height on y.
            if (scrollView.canMoveHorizontally)
            {
                mRelative.x = scrollView.panel.width * -1;
            }
            else
            {
                mRelative.y = scrollView.panel.height;
            }

            StartAutoTurnPage();
        }
    }

    //延时持续移动
    IEnumerator DelayTurnPage()
    {
        yield return new WaitForSeconds(autoTurnPageWaitTime);

        // The per-frame step is fixed once, from the frame time when the first wait ends. For
        // example, a width of 600, speed 1 and a 0.02 s frame give a step of 12 units, so one page
        // takes about 50 frames.
        Vector3 lRelative = mRelative * Time.deltaTime / autoTurnPageSpeed;

        while (true)
        {
            while (mCanAutoTurnPage)
            {
                // Once the remaining distance is under one step, the last partial move lands
                // exactly on the target. The flag then stops further steps, and Recenter snaps to
                // the nearest child.
                if ((mSvTrans.localPosition - mTarget).sqrMagnitude < lRelative.sqrMagnitude)
                {
                    scrollView.MoveRelative(mTarget - mSvTrans.localPosition);
                    mCanAutoTurnPage = false;

                    if (mCenter)
                    {
                        mCenter.Recenter();
                    }

                    break;
                }
                else
                {
                    scrollView.MoveRelative(lRelative);
                    yield return new WaitForEndOfFrame();
                }
            }

            yield return new WaitForSeconds(autoTurnPageWaitTime);

            // After each pause the next target is one more page from where the scroll view
            // stopped. The outer loop ends only when the coroutine is stopped by name.
            if (!mCanAutoTurnPage)
            {
                mTarget = mSvTrans.localPosition + mRelative;
                mCanAutoTurnPage = true;
            }
        }
    }
}
