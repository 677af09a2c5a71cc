/*
 * Asks the server for a tournament's stages, then for one stage's matches, and turns each answer
 * into lists of OBTourmentStep or OBTourmentInfo for the observer panels. Each message id serves
 * as both request and answer id: the constructor registers _OnSteps and _OnList with
 * RemoteManager, and Dispose unregisters them and drops the panel delegates. A panel sets
 * m_onTourmentStepUpdate or m_onTourmentInfoUpdate, calls RequestTourmentStepInfo, then
 * RequestTourmentList with a chosen stage index. Match records are parsed by OBRecordSystem.
 */
using System.Collections.Generic;
using LitJson;
using cybeZo;
using selneRo.GameLogic.Others;
using selneRo.Project.Assets.Scripts.OB;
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
            /// <summary>
            /// Sent as its int value in the steps request's type field.
            /// </summary>
            HeroLeague = 1,
        }

        public enum OBMsg
        {
            TourmentSteps = 4201,
            TourmentList = 4202,
        }

        public delegate void OnTourmentInfoUpdate(List<OBTourmentInfo> infos);
        public delegate void OnTourmentStepUpdate(List<OBTourmentStep> steps);

        /// <summary>
        /// Single public delegates, not events: assigning one replaces the earlier panel's handler,
        /// and Dispose sets both to null.
        /// </summary>
        public OnTourmentInfoUpdate m_onTourmentInfoUpdate = null;
        public OnTourmentStepUpdate m_onTourmentStepUpdate = null;

        /// <summary>
        /// The server's answers to the two requests are heard from the start.
        /// </summary>
        public OBTourment()
        {
            TSingleton<RemoteManager>.GetInstance().RegisterHandler((int)OBMsg.TourmentSteps, _OnSteps);
            TSingleton<RemoteManager>.GetInstance().RegisterHandler((int)OBMsg.TourmentList, _OnList);
        }

        public bool RequestTourmentStepInfo(eOBTourmentType type)
        {
            JsonData body = new JsonData();
            body["type"] = (int)type;
            // Returns whatever RemoteManager.SendMessage returns; the stages arrive later through
            // _OnSteps.
            return TSingleton<RemoteManager>.GetInstance().SendMessage((int)OBMsg.TourmentSteps, body);
        }

        public bool RequestTourmentList(int stepIndex)
        {
            JsonData body = new JsonData();
            body["step"] = stepIndex;
            // The stage index goes as step; its matches come back through _OnList.
            return TSingleton<RemoteManager>.GetInstance().SendMessage((int)OBMsg.TourmentList, body);
        }

        /// <summary>
        /// {steps:[{step, finish}]}: the tournament's stages in their order.
        /// </summary>
        private void _OnSteps(JsonData data)
        {
            List<OBTourmentStep> steps = new List<OBTourmentStep>();
            foreach (JsonData item in HallRequest.GetList(data, "steps"))
            {
                OBTourmentStep step = new OBTourmentStep();
                step.m_strStep = HallRequest.GetString(item, "step");
                step.m_bFinish = HallRequest.GetBool(item, "finish");
                steps.Add(step);
            }
            OnTourmentSteps(steps);
        }

        /// <summary>
        /// {matches:[{mode, score:[blue, red], records:[a record as the record lists give it]}]}: the stage's matches.
        /// </summary>
        private void _OnList(JsonData data)
        {
            List<OBTourmentInfo> infos = new List<OBTourmentInfo>();
            foreach (JsonData item in HallRequest.GetList(data, "matches"))
            {
                OBTourmentInfo info = new OBTourmentInfo();
                info.m_mode = HallRequest.GetString(item, "mode");
                List<JsonData> score = HallRequest.GetList(item, "score");
                // Copies at most as many scores as m_Score holds, so extra entries are dropped and
                // missing ones keep their default.
                for (int i = 0; i < score.Count && i < info.m_Score.Length; ++i)
                    info.m_Score[i] = (int)score[i];
                List<JsonData> records = HallRequest.GetList(item, "records");
                for (int i = 0; i < records.Count; ++i)
                    info.m_Records.Add(TSingleton<OBRecordSystem>.GetInstance().ReadRecord(records[i], i));
                infos.Add(info);
            }
            OnTourmentList(infos);
        }

        public void OnTourmentSteps(List<OBTourmentStep> steps)
        {
            // Answers that arrive while no panel is listening are dropped, not kept for later.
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
            // Unregistering needs the same method groups passed at registration, which is why the
            // handlers are instance methods rather than lambdas.
            TSingleton<RemoteManager>.GetInstance().UnregisterHandler((int)OBMsg.TourmentSteps, _OnSteps);
            TSingleton<RemoteManager>.GetInstance().UnregisterHandler((int)OBMsg.TourmentList, _OnList);
            m_onTourmentInfoUpdate = null;
            m_onTourmentStepUpdate = null;
        }
    }
}
