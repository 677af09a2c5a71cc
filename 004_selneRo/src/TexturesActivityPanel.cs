/*
 * Full-screen panel that pages through activity pictures one at a time, using a single shared
 * TexturesActivityItem. Show stores the entries and starts at index 0. On the first Show,
 * DelayInit activates the item object and waits a frame before taking its script, because until
 * then mItem is null. The previous and next buttons play a switch animation and show the neighbor
 * halfway through it. Return and the Escape key play an exit animation and hide the panel.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Activity panel with several textures.
/// </summary>
public class TexturesActivityPanel : NGUIBasePanel 
{
    /// <summary>
    /// Info of one activity texture.
    /// </summary>
    public struct ActivityInfo
    {
       /// <summary>
       /// Values of 1 to 99 select a fixed screen and values of 100 and above an item ID, as
       /// decoded by TexturesActivityItem.OnJump.
       /// </summary>
       public string textureURL;
       public string textureName;
       public int buttonJump;
    }

    /// <summary>
    /// Each item prefab object.
    /// It will be active when panel is show .
    /// </summary>
    GameObject mItemObj = null;

    GameObject mPriorBtn = null;
    GameObject mNextBtn = null;

    Transform mTrans = null;
    /// <summary>
    /// Current item index.
    /// </summary>
    public int index { get; private set; }

    /// <summary>
    /// Item's script.
    /// </summary>
    TexturesActivityItem mItem = null;
    Animation mAnim = null;
    /// <summary>
    /// Set by DelayInit once mItem has been looked up. Until then ShowItem is deferred to that
    /// coroutine.
    /// </summary>
    bool mInitFinished = false; // Whether the item's script finished load.
    ActivityInfo[] mInfos = null; // Info Array

    #region Mono_Functions
    protected override void Initialize()
    {
        base.Initialize();
        mTrans = transform;
        InitXData();
        InitComponent();
        AddBtnEvent();
    }

    void InitXData()
    {
        XDataTexturesActivityPanel data = GetComponent<XDataTexturesActivityPanel>();
        if (data != null)
        {
            mItemObj = data.item;
            mPriorBtn = data.prior;
            mNextBtn = data.next;
        }
    }

    void InitComponent()
    {
        mAnim = mTrans.animation;
    }

    void AddBtnEvent()
    {
        if (mPriorBtn)
        {
            UIEventListener.Get(mPriorBtn).onClick = OnClickPrior;
        }
        if (mNextBtn)
        {
            UIEventListener.Get(mNextBtn).onClick = OnClickNext;
        }
        Transform returnTrans = mTrans.Find("TopRight/Button_Return");
        if (returnTrans)
        {
            UIEventListener.Get(returnTrans.gameObject).onClick = OnClickReturn;
        }
    }

    void Update()
    {
        // Escape acts as the return button only while ThirdPtfMgr reports back-key support for
        // this panel, which Show registers and Hide resets.
        if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
        {
            OnClickReturn(null);
        }
    }

    #endregion

    #region Public_Functions
    /// <summary>
    /// Show this Panel with infos
    /// </summary>
    /// <param name="infos"></param>
    public void Show(ActivityInfo[] infos)
    {
        // A null array is ignored and the panel stays hidden. An empty array shows the panel with
        // both arrow buttons hidden.
        if (infos == null)
        {
            return;
        }

        ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
        base.Show();
        mInfos = infos;

        this.index = 0;
        if (mInitFinished)
        {
            ShowItem(this.index);
        }
        else
        {
            StartCoroutine("DelayInit");
        }
    }

    IEnumerator DelayInit()
    {
        yield return new WaitForEndOfFrame();

        if (mItemObj != null)
        {
            mItemObj.SetActive(true);
            // The extra frame lets the item object's Awake run before its script is used.
            yield return new WaitForEndOfFrame();
            mItem = mItemObj.GetComponent<TexturesActivityItem>();
        }
        mInitFinished = true;
        ShowItem(this.index);
    }

    public override bool Hide()
    {
        ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), gameObject.name);
        return base.Hide();
    }
    #endregion

    #region Button_Events
    void ShowItem(int index)
    {
        // An index outside the range leaves index unchanged, but the arrow buttons are still
        // updated for the requested index.
        if (mInfos != null && index >= 0 && index < mInfos.Length)
        {
            if (mItem != null)
            {
                mItem.ShowInfo(mInfos[index]);
                this.index = index;
            }
        }
        UITools.SetActive(mPriorBtn, HasPriorItem(index));
        UITools.SetActive(mNextBtn, HasNextItem(index));
    }

    bool HasNextItem(int idx)
    {
        if (mInfos != null)
        {
            return idx + 1 < mInfos.Length;
        }

        return false;
    }

    bool HasPriorItem(int idx)
    {
        if (mInfos != null)
        {
            // With 3 entries, index 0 hides the previous button and index 2 hides the next one.
            return idx - 1 >= 0 && idx - 1 < mInfos.Length;
        }
        return false;
    }

    void OnClickPrior(GameObject go)
    {
        PlaySwitchAnimation();
        // The started coroutine reads index - 1 now, so rapid clicks can start several coroutines
        // with the same target.
        StartCoroutine("DelayShowItem", index - 1);
    }

    void OnClickNext(GameObject go)
    {
        PlaySwitchAnimation();
        StartCoroutine("DelayShowItem", index +1);
    }

    IEnumerator DelayShowItem(int idx)
    {
        if (mAnim != null)
        {
            // Waits half the length of the switch animation, then clears the old picture. Without
            // an Animation component, the new item is shown at once and the old picture is not
            // cleared.
            yield return new WaitForSeconds(mAnim["TexturesActiviySwitchAnim"].length * 0.5f);
            if (mItem != null)
            {
                mItem.Reset();
            }
        }
        ShowItem(idx);
    }

    void OnClickReturn(GameObject go)
    {
        if (mAnim != null)
        {
            mAnim.Stop();
            mAnim.Play("TexturesActiviyOutAnim");
        }
        // Hide runs right after the exit animation starts and does not wait for it to finish.
        Hide();
    }

    void PlaySwitchAnimation()
    {
        if (mAnim != null)
        {
            mAnim.Stop();
            mAnim.Play("TexturesActiviySwitchAnim");
        }
    }
    #endregion
}
