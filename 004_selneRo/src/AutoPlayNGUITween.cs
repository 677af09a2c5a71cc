/*
 * Restarts every NGUI tweener on this object from its beginning each time the object is enabled
 * again after Start. Awake lets an XDataAutoPlayNGUITween companion decide whether the component
 * starts enabled, and Start caches the tweeners and switches them on.
 */
using UnityEngine;

public class AutoPlayNGUITween : MonoBehaviour
{
    // 是否已启动？
    private bool mStarted = false;

    // 本对象上所有NGUI动画组件
    private UITweener[] mTweeners = null;

    void Awake()
    {
        XDataAutoPlayNGUITween xData = GetComponent<XDataAutoPlayNGUITween>();
        if (xData != null)
        {
            enabled = xData.enabled;
        }
    }

	// Use this for initialization
	void Start ()
    {
        mStarted = true;
        mTweeners = GetComponents<UITweener>();

        for (int i = 0; i < mTweeners.Length; ++i)
        {
            mTweeners[i].enabled = true;
        }
	}

    void OnEnable()
    {
        // Unity runs the first OnEnable before Start, while mTweeners is still null, so that first
        // call is skipped.
        if (mStarted == false)
        {
            return;
        }

        PlayFromBeginning();
    }

    private void PlayFromBeginning()
    {
        if (mTweeners == null)
        {
            return;
        }

        for (int i = 0; i < mTweeners.Length; ++i)
        {
            mTweeners[i].ResetToBeginning();
            mTweeners[i].PlayForward();
        }
    }
}
