using UnityEngine;
using cybeZo;
using selneRo.GameLogic.UILogic.GameHallLogic;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// Asked once at the first login, before the tutorial: a click on one of the buttons records the
    /// player's level (NewComerSystem.SelectLv, the button's place from 1) and closes the panel; the login goes on
    /// once it is closed.
    /// </summary>
    public class PlayerChoiceNewComerPanel : NGUIBasePanel
    {
        private UISprite[] mButtonFrames;

        protected override void Awake()
        {
            XDataPlayerChoiceNewComerPanel xdata = GetComponent<XDataPlayerChoiceNewComerPanel>();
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
            Hide();
        }
    }
}
