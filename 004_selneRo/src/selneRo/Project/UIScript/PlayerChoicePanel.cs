using UnityEngine;
using cybeZo;
using selneRo.GameLogic.UILogic.GameHallLogic;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// The tutorial's choice of the player's skill level: a click on one of the buttons records the level
    /// (NewComerSystem.SelectLv, the button's place from 1), finishes the tutorial step and closes the panel.
    /// </summary>
    public class PlayerChoicePanel : NGUIBasePanel
    {
        private UISprite[] mButtonFrames;

        protected override void Awake()
        {
            XDataPlayerChoicePanel xdata = GetComponent<XDataPlayerChoicePanel>();
            if (xdata != null)
            {
                mButtonFrames = xdata.buttonFrame;
            }
            base.Awake();
        }

        protected override void Initialize()
        {
            base.Initialize();
            if (mButtonFrames == null)
            {
                return;
            }
            for (int i = 0; i < mButtonFrames.Length; i++)
            {
                if (mButtonFrames[i] != null)
                {
                    UIEventListener.Get(mButtonFrames[i].gameObject).onClick = OnClickChoice;
                }
            }
        }

        private void OnClickChoice(GameObject go)
        {
            for (int i = 0; i < mButtonFrames.Length; i++)
            {
                if (mButtonFrames[i] != null && mButtonFrames[i].gameObject == go)
                {
                    TSingleton<NewComerSystem>.GetInstance().SelectLv = i + 1;
                    break;
                }
            }
            TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = true;
            Hide();
        }
    }
}
