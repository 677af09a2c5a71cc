/*
 * Lets a UILabel switch between its full text and a clipped preview ending in "...". InitData
 * measures the text with UILabel.Wrap; if it does not fit, a clipped version is built and the
 * label starts clipped. Clicks on the switch button then flip between the two, and onStateChanged
 * listeners hear each real change.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class WrapLabel : MonoBehaviour {
    public enum WrapState {
        Clip = 0, // 折叠
        Whole = 1, // 完整
    }

    // ------------------------------
    // 组件
    // ------------------------------
    UILabel mContentLb;
    GameObject mSwitchBtn;

    string mWholeContent;
    string mClipContent;

    UnityAction<WrapState> mOnStateChanged;
    public event UnityAction<WrapState> onStateChanged {
        add {
            mOnStateChanged = (UnityAction<WrapState>)Delegate.Combine(mOnStateChanged, value);
        }
        remove {
            if (mOnStateChanged != null)
                mOnStateChanged = (UnityAction<WrapState>)Delegate.Remove(mOnStateChanged, value);
        }
    }

    /// <summary>
    /// True only when the last InitData text did not fit; SwitchState and clicks do nothing
    /// otherwise.
    /// </summary>
    public bool couldWrap {get; private set;}
    public WrapState state {get; private set;}

    void Awake() {

        var xData = GetComponent<XDataWrapLabel>();
        if (xData != null)
        {
            enabled = xData.enabled;
            mContentLb = xData.content;
            mSwitchBtn = xData.switchBtn;
        }

        Init();
    }

    // -------------------------------------
    // 方法
    // -------------------------------------
    
    void Init() {
        if(mSwitchBtn) {
            // Assigns onClick with =, replacing any handler already on the button.
            UIEventListener.Get(mSwitchBtn).onClick = OnClickSwitch;
        }
    }
    
    public void InitData(string wholeContent) {
        // Set directly, so listeners are not told about this reset.
        state = WrapState.Whole;

        mWholeContent = wholeContent;

        if(mContentLb) {
            mContentLb.text = wholeContent;
            mContentLb.MarkAsChanged();

            string wrapText = string.Empty;
            // Wrap returns false when the text does not fit; wrapText holds the part that does.
            couldWrap = !mContentLb.Wrap(wholeContent, out wrapText, mContentLb.fontSize);

            // 免得多了个省略号
            if(!string.IsNullOrEmpty(wrapText) && wrapText.Length > 2) {
                // Drops the last two characters, then cuts back to the last space so the clip ends
                // on a whole word; with no space the trimmed text is kept. Example: "hello wor"
                // becomes "hello w", the space is at 5, so the clip is "hello...".
                wrapText = wrapText.Substring(0, wrapText.Length - 2);

                int index = wrapText.LastIndexOf(' ');
                if(index == -1)
                    index = wrapText.Length;

                // When wrapText has two characters or fewer, mClipContent keeps whatever an
                // earlier call left.
                mClipContent = wrapText.Substring(0, index) + "...";
            }

            if(couldWrap) {
                SwitchState(WrapState.Clip);
            }
        }
    }

    void OnClickSwitch(GameObject go) {
        if(!couldWrap)
            return;

        if(state == WrapState.Clip) {
            SwitchState(WrapState.Whole);
        }
        else if(state == WrapState.Whole) {
            SwitchState(WrapState.Clip);
        }
    }

    /// <summary>
    /// The parameter shadows the property; this.state is the current state.
    /// </summary>
    public void SwitchState(WrapState state) {
        if(!couldWrap)
            return;

        if(this.state != state) {
            if(state == WrapState.Clip) {
                if(mContentLb) {
                    mContentLb.text = mClipContent;

                    mContentLb.MarkAsChanged();
                }
            } else if(state == WrapState.Whole) {
                if(mContentLb) {
                    mContentLb.text = mWholeContent;

                    mContentLb.MarkAsChanged();
                }
            }

			// Listeners run before state is updated, so reading state inside a callback still
			// gives the old value.
			if(mOnStateChanged != null)
				mOnStateChanged(state);

            this.state = state;
        }
    }
}
