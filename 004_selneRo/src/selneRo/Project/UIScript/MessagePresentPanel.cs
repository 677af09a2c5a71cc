/*
 * Shows a message popup with a title, a description and a get button. Awake takes its widget
 * references from XDataMessagePresentPanel when that component is present. Show fills the labels
 * and stores an optional callback, and pressing the button runs that callback and hides the panel.
 */
using UnityEngine;
using UnityEngine.Events;

namespace selneRo.Project.UIScript
{
    public class MessagePresentPanel : NGUIBasePanel
    {
        private UITexture mTex;
        private UILabel mTitleLb;
        private UILabel mDescLb;
        private GameObject mGetBtn;
        private UnityAction mOnClickCallback;

        public enum PresentType
        {
            None,
            Chocolate,
            OK,
        }

        protected override void Awake()
        {
            XDataMessagePresentPanel xdata = GetComponent<XDataMessagePresentPanel>();
            if (xdata != null)
            {
                enabled = xdata.enabled;

                mTex = xdata.tex;
                mTitleLb = xdata.title;
                mDescLb = xdata.desc;
                mGetBtn = xdata.getBtn;
            }
            base.Awake();
        }

        protected override void Initialize()
        {
            base.Initialize();

            // Unity's object bool check skips wiring when no button was supplied.
            if (mGetBtn)
            {
                UIEventListener.Get(mGetBtn).onClick = OnClickGet;
            }
        }

        public void Show(string title, PresentType type, string desc, UnityAction onClick = null)
        {
            base.Show();

            if (mTitleLb)
            {
                mTitleLb.text = title;
            }

            if (mDescLb)
            {
                mDescLb.text = desc;
            }

            // Each Show replaces the stored callback, including with null.
            mOnClickCallback = onClick;

        }

        private void OnClickGet(GameObject go)
        {
            if (mOnClickCallback != null)
            {
                // The callback runs before the panel hides.
                mOnClickCallback();
            }

            this.Hide();
        }
    }
}
