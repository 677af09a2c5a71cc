using UnityEngine;
using LitJson;
using cybeZo;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

namespace selneRo.GameLogic.Others
{
    /// <summary>
    /// The team's surrender vote: proposing it, voting, the cooldown between proposals and the
    /// tally of the votes the combat server reports. A vote fails at the first refusal, or at the
    /// second in 5v5; it passes when every teammate voted without that many refusals.
    /// </summary>
    public class CapitulateSystem : TSingleton<CapitulateSystem>, System.IDisposable
    {
        public const byte CAPITULATE_CD = 120;

        public bool isProposer = false;
        /// <summary>Surrender may be proposed (CapitulateButton proposes only then): from the battle's start.</summary>
        public bool isActived = true;
        /// <summary>A vote is open: no other proposal meanwhile.</summary>
        public bool isVoting = false;
        public byte CDTime = 0;
        public float GetServerNoticeTime = 0f;

        private int m_AgreeCount = 0;
        private int m_RefuseCount = 0;
        private bool m_bVoted = false;

        public bool isCD
        {
            get { return CDTime > 0 && Time.realtimeSinceStartup - GetServerNoticeTime < CDTime; }
        }

        public int AgreeCount { get { return m_AgreeCount; } }
        public int RefuseCount { get { return m_RefuseCount; } }

        /// <summary>
        /// Refusals that end the vote: two in 5v5, one elsewhere.
        /// </summary>
        public int RefuseLimit
        {
            get { return TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.FIVE_VS_FIVE ? 2 : 1; }
        }

        public int TeamCount
        {
            get { return (int)TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode; }
        }

        public bool IsVoteFailed
        {
            get { return m_RefuseCount >= RefuseLimit; }
        }

        public bool IsVotePassed
        {
            get { return !IsVoteFailed && m_AgreeCount + m_RefuseCount >= TeamCount; }
        }

        public void ReqProposeCapitulate()
        {
            if (isVoting || isCD)
                return;
            if (CombatStrategy.Send(CombatStrategy.CombatMsg.ProposeCapitulate, CombatStrategy.Body(null)))
                isProposer = true;
        }

        public void ReqSendCapitulateVote(CapitulateVoteResultDefine result)
        {
            if (!isVoting || m_bVoted)
                return;
            JsonData body = CombatStrategy.Body(null);
            body["agree"] = result == CapitulateVoteResultDefine.DEFINE_AGREE;
            if (CombatStrategy.Send(CombatStrategy.CombatMsg.CapitulateVote, body))
                m_bVoted = true;
        }

        /// <summary>
        /// The server opened a vote: the tally starts again and the cooldown runs from now, which the surrender button
        /// and the signal hear (EUI_ACTIVE_CAPITULATE). The proposer's own vote comes like every other through
        /// OnVoteNotify.
        /// </summary>
        public void OnProposeNotify(int proposerInstanceID, byte cdTime)
        {
            isVoting = true;
            m_AgreeCount = 0;
            m_RefuseCount = 0;
            m_bVoted = false;
            CDTime = cdTime;
            GetServerNoticeTime = Time.realtimeSinceStartup;
            if (proposerInstanceID == TSingleton<LevelInfoManager>.GetInstance().GetMainHeroID())
                isProposer = true;
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EUI_ACTIVE_CAPITULATE, null);
        }

        /// <summary>
        /// A teammate voted: it is counted and the vote panel hears of it. The vote closes when it
        /// has passed or failed.
        /// </summary>
        public void OnVoteNotify(int charInstanceID, bool isAgree)
        {
            if (isAgree)
                m_AgreeCount++;
            else
                m_RefuseCount++;
            CapitulateVoteParam param = new CapitulateVoteParam();
            param.charInstanceID = charInstanceID;
            param.isAgree = isAgree;
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.EUILogicEvent_Battle_Capitulate_Vote, param);
            if (IsVotePassed || IsVoteFailed)
                isVoting = false;
        }

        public void ResetProposer()
        {
            isProposer = false;
        }

        public void Dispose()
        {
            isProposer = false;
            isActived = true;
            isVoting = false;
            CDTime = 0;
            GetServerNoticeTime = 0f;
            m_AgreeCount = 0;
            m_RefuseCount = 0;
            m_bVoted = false;
        }
    }
}
