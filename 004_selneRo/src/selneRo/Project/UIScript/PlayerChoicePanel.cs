using UnityEngine;
using cybeZo;
using selneRo.GameLogic.UILogic.GameHallLogic;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// The newcomer teaching's ability choice: each button is one level; a click stores the level (1 for
    /// the first button) in NewComerSystem.SelectLv, ends the teaching step and closes the panel.
    /// </summary>
    public class PlayerChoicePanel : NGUIBasePanel
    {
        private UISprite[] m_buttonFrame;

        protected override void Initialize()
        {
            base.Initialize();
            XDataPlayerChoicePanel data = GetComponent<XDataPlayerChoicePanel>();
            if (data != null)
            {
                m_buttonFrame = data.buttonFrame;
            }
            if (m_buttonFrame == null)
            {
                return;
            }
            for (int i = 0; i < m_buttonFrame.Length; ++i)
            {
                if (m_buttonFrame[i] == null)
                {
                    continue;
                }
                int level = i + 1;
                UIEventListener.Get(m_buttonFrame[i].gameObject).onClick = (go) => OnChoose(level);
            }
        }

        private void OnChoose(int level)
        {
            NewComerSystem newComer = TSingleton<NewComerSystem>.GetInstance();
            newComer.SelectLv = level;
            newComer.CurStepIsFinsh = true;
            Hide();
        }
    }
}
