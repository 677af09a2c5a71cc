/*
 * Replays an entrance animation on a package reward item whenever its parent StorePackagePanel
 * raises onAnimationFinished. Subscribing to that event is deferred to the end of the first frame
 * by DelayInit, and only happens if the object is active at Awake. Each event restarts a single
 * delayed coroutine, which waits mDelayTime seconds and then plays mItemAnim from the start. The
 * subscription is removed in OnDestroy.
 */
using UnityEngine;
using System.Collections;

public class StorePackageAwardItem : MonoBehaviour
{
    #region member
    /// <summary>
    /// Seconds to wait after the panel's event before playing; read from XDataStorePackageAwardItem
    /// and left at 0 when that component is absent.
    /// </summary>
    private float mDelayTime;

    // 奖励物品统一父节点(top left)
    private GameObject mPackageItemObj;

    // 物品动画组件
    private Animation mAnimation;

    // 父面板
    private StorePackagePanel mPanel;

    // 方便获取自身引用
    private Transform mRoot;

    // 是否初始化完成标识
    private bool mIsInitFinished = false;

    private string mItemAnim = "StorePageheroAnim";
    #endregion

    private void Awake()
    {
        var dataScript = GetComponent<XDataStorePackageAwardItem>();
        if (null != dataScript)
        {
            this.enabled = dataScript.enabled;
            mDelayTime = dataScript.delayTime;
        }

        Init();
    }

    private void Init()
    {
        mRoot = transform;
        if (null != mRoot)
        {
            mAnimation = mRoot.animation;
        }

        if (gameObject.activeSelf)
        {
            // Started by name so the coroutine can be found by name later; an object inactive at
            // Awake never runs this and so never subscribes.
            StartCoroutine("DelayInit");
        }
    }

    /// <summary>
    /// 延迟初始化
    /// </summary>
    private IEnumerator DelayInit()
    {
        yield return new WaitForEndOfFrame();

        mPanel = NGUITools.FindInParents<StorePackagePanel>(transform);
        if (null != mPanel)
        {
            // The panel holds this delegate until OnDestroy removes it.
            mPanel.onAnimationFinished += PlayAnimation;
        }

        mIsInitFinished = true;
    }

    private void OnDestroy()
    {
        if (null != mPanel)
        {
            mPanel.onAnimationFinished -= PlayAnimation;
        }
    }

    /// <summary>
    /// 播放物品动画
    /// </summary>
    private void PlayAnimation()
    {
        // Items with no children, or that are currently inactive, ignore the event.
        if (mRoot.childCount > 0 && gameObject.activeSelf)
        {
            // Stopping first means a second event inside the delay window restarts the wait, so
            // only one delayed playback is pending at a time.
            StopCoroutine("DelayPlayAnimation");
            StartCoroutine("DelayPlayAnimation");
        }
    }

    private IEnumerator DelayPlayAnimation()
    {
        yield return new WaitForSeconds(mDelayTime);

        if (null != mAnimation)
        {
            // A running clip is stopped first so the helper starts the animation over rather than
            // continuing it.
            if (mAnimation.isPlaying)
            {
                mAnimation.Stop();
            }
            selneRo.Project.Helper.UIAnimationHelper.Instance.PlayAnimation(mAnimation, mItemAnim, true, 1.0f);
        }
    }
}
