using System.Collections.Generic;
using LitJson;
using cybeZo;
using selneRo.Project.Assets.Scripts.RemoteScript;

namespace selneRo.GameLogic.OB
{
    /// <summary>
    /// Recorded tournament games: the stages of a tournament and the matches of a stage, asked of
    /// the server; the panels hear the answers.
    /// </summary>
    public class OBTourment : TSingleton<OBTourment>, System.IDisposable
    {
        public enum eOBTourmentType
        {
            HeroLeague = 1,
        }

        public enum OBMsg
        {
            TourmentSteps = 4201,
            TourmentList = 4202,
        }

        public delegate void OnTourmentInfoUpdate(List<OBTourmentInfo> infos);
        public delegate void OnTourmentStepUpdate(List<OBTourmentStep> steps);

        public OnTourmentInfoUpdate m_onTourmentInfoUpdate = null;
        public OnTourmentStepUpdate m_onTourmentStepUpdate = null;

        public bool RequestTourmentStepInfo(eOBTourmentType type)
        {
            JsonData body = new JsonData();
            body["type"] = (int)type;
            return TSingleton<RemoteManager>.GetInstance().SendMessage((int)OBMsg.TourmentSteps, body);
        }

        public bool RequestTourmentList(int stepIndex)
        {
            JsonData body = new JsonData();
            body["step"] = stepIndex;
            return TSingleton<RemoteManager>.GetInstance().SendMessage((int)OBMsg.TourmentList, body);
        }

        public void OnTourmentSteps(List<OBTourmentStep> steps)
        {
            if (m_onTourmentStepUpdate != null)
                m_onTourmentStepUpdate(steps);
        }

        public void OnTourmentList(List<OBTourmentInfo> infos)
        {
            if (m_onTourmentInfoUpdate != null)
                m_onTourmentInfoUpdate(infos);
        }

        public void Dispose()
        {
            m_onTourmentInfoUpdate = null;
            m_onTourmentStepUpdate = null;
        }
    }
}
