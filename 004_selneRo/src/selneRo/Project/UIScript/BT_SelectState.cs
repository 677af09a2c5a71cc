using UnityEngine;
using System.Collections.Generic;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.GameHallLogic.SelectHero;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.Utility;
using selneRo.Project.Assets.Scripts.OB;
using selneRo.DataManager;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using galvaTra.Audio;
using cybeZo;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// Ban/pick tips state for the hero-selection phase. Each frame Update shows the selection
    /// operation manager's remaining time and fill on the top timer. While the local player may
    /// operate, it also shows them on the button timer, and it forces the select-hero view on.
    /// OnEnter subscribes to operator changes and to the local player's confirm state and wires the
    /// confirm button, and OnExit undoes all three. _OnOperatorChanged rewrites the tip text and
    /// shows the confirm button only when the local player is an operator.
    /// </summary>
    class BT_SelectState : BanTipsBaseState
    {
        public BT_SelectState() : base() { }

        public override BanTips_StateType StateType
        {
            get { return BanTips_StateType.SelectState; }
        }

        public override void Update()
        {
            if (mContext == null)
                return;
            float remainTime = TSingleton<BanSelHeroModel>.GetInstance().GetSelOpMgr().GetRemainTime();
            string remainTimestr = TimerFun.getStopwatchString(remainTime * 1000);
            float TotalTimenum = TSingleton<BanSelHeroModel>.GetInstance().GetSelOpMgr().GetTotalLimitTime();
            // Fraction of the selection time left, used for both circle fills.
            float timefill = remainTime / TotalTimenum;
            if (mContext.lbLimitTime)
                mContext.lbLimitTime.text = remainTimestr;
            if (mContext.sprCircleTime)
                mContext.sprCircleTime.fillAmount = timefill;

            UserData userData = TSingleton<UserData>.GetInstance();
            // The button timer is updated only while the local player is among the current
            // operators.
            if (TSingleton<BanSelHeroModel>.GetInstance().GetSelOpMgr().CanPlayerOperate(userData.charId))
            {
                if (mContext.lbButtonLimitTime)
                    mContext.lbButtonLimitTime.text = remainTimestr;
                if (mContext.sprButtonCircleTime)
                    mContext.sprButtonCircleTime.fillAmount = timefill;
            }

            // Set every frame, so the select view stays on even if something else turns the
            // ban-pick view back on.
            if (mContext.objBanPickState)
                mContext.objBanPickState.SetActive(false);
            if (mContext.objSelectHeroState)
                mContext.objSelectHeroState.SetActive(true);
        }

        public override void OnEnter(BanTips_StateType lastState)
        {
            // Listeners added here must be removed in OnExit; both look up the self info again
            // rather than caching it.
            TSingleton<BanSelHeroModel>.GetInstance().GetSelOpMgr().AddOperatorsListener(_OnOperatorChanged);
            BanPlayerInfo selfInfo = TSingleton<BanSelHeroModel>.GetInstance().GetSelectInfo().GetSelfInfo();
            // With no self info, confirm-state changes are not tracked, and only operator changes
            // control the confirm button.
            if (selfInfo != null)
                selfInfo.AddConfirmStateListener(_OnSelfConfirmStateChanged);
            if (mContext != null)
            {
                if (mContext.objConfirmBtn != null)
                {
                    UIEventListener.Get(mContext.objConfirmBtn).onClick = this._OnClickConfirm;
                }
                if (mContext.objSelectTips)
                    mContext.objSelectTips.SetActive(true);
                if (mContext.objTopTime)
                    mContext.objTopTime.SetActive(true);
                if (mContext.objBanButtonText)
                    mContext.objBanButtonText.SetActive(false);
                if (mContext.objSelectButtonText)
                    mContext.objSelectButtonText.SetActive(true);
            }
        }

        public override void OnExit(BanTips_StateType nextState)
        {
            TSingleton<BanSelHeroModel>.GetInstance().GetSelOpMgr().RemoveOperatorsListener(_OnOperatorChanged);
            BanPlayerInfo selfInfo = TSingleton<BanSelHeroModel>.GetInstance().GetSelectInfo().GetSelfInfo();
            if (selfInfo != null)
                selfInfo.RemoveConfirmStateListener(_OnSelfConfirmStateChanged);
            if (mContext != null)
            {
                if (mContext.objConfirmBtn != null)
                {
                    // Clears the click handler so a button press after leaving this state does not
                    // send a confirm request.
                    UIEventListener.Get(mContext.objConfirmBtn).onClick = null;
                }
                if (mContext.objSelectTips)
                    mContext.objSelectTips.SetActive(false);
                if (mContext.objConfirmBtn)
                {
                    mContext.objConfirmBtn.SetActive(false);
                }
                if (mContext.objTopTime)
                    mContext.objTopTime.SetActive(false);
            }
        }

        private void _OnOperatorChanged()
        {
            if (null == mContext)
                return;

            // Builds the tip for the local player's turn, or a list of who is choosing when it is
            // someone else's turn.
            bool canCurPlayerOperate = TSingleton<BanSelHeroModel>.GetInstance().GetSelOpMgr().CanPlayerOperate(TSingleton<UserData>.GetInstance().charId);
            if (canCurPlayerOperate)
            {
                if (mContext.lbSelectTips)
                    mContext.lbSelectTips.text = string.Format(UIHelper.getString(729), NGUIText.EncodeColor(Color.yellow));
            }
            else
            {
                List<int> opPlayerList = TSingleton<BanSelHeroModel>.GetInstance().GetSelOpMgr().CurrentOpPlayerList.Value;
                string playerNames = string.Empty;
                if (opPlayerList != null)
                {
                    // Names are joined with "、". Outside observer mode, second-team players appear
                    // as string 846 plus their 1-based seat. Example: first-team "A" and a
                    // second-team player in seat 0 give "A、" followed by string 846 and "1".
                    // Players with no combat info are skipped.
                    for (int i = 0; i < opPlayerList.Count; i++)
                    {
                        CombatCharInfo charInfo = TSingleton<CombatDataRemoteManager>.GetInstance().GetCombatChar(opPlayerList[i]);
                        if (charInfo != null)
                        {
                            BanPlayerInfo playerInfo = TSingleton<BanSelHeroModel>.GetInstance().GetSelectInfo().GetPlayerInfo(charInfo.charId);
                            if (!LevelInfoManager.GetInstance().m_bObserverMode)
                            {
                                if (playerInfo != null && playerInfo.teamType == TeamType.SECOND_TEAM)
                                    playerNames = playerNames + (!string.IsNullOrEmpty(playerNames) ? "、" : string.Empty) + UIHelper.getString(846) + (playerInfo.SeatPosition + 1);
                                else
                                    playerNames = playerNames + (!string.IsNullOrEmpty(playerNames) ? "、" : string.Empty) + charInfo.charName;
                            }
                            else
                            {
                                playerNames = playerNames + (!string.IsNullOrEmpty(playerNames) ? "、" : string.Empty) + charInfo.charName;
                            }
                        }
                    }
                }

                string tipsstr = string.Format(UIHelper.getString(730), playerNames);
                if (mContext.lbSelectTips)
                    mContext.lbSelectTips.text = tipsstr;
            }

            if (canCurPlayerOperate)
            {
                // The button is also kept hidden in OB record mode, even when the player may
                // operate.
                if (mContext.objConfirmBtn && !TSingleton<OBRecordSystem>.GetInstance().CheckMode(OBRecordSystem.eRecordMode.OB_Mode))
                    mContext.objConfirmBtn.SetActive(true);
            }
            else
            {
                if (mContext.objConfirmBtn)
                    mContext.objConfirmBtn.SetActive(false);
            }
        }

        private void _OnSelfConfirmStateChanged(bool cur, bool last)
        {
            // Hides the confirm button once the local player's state becomes confirmed; turning
            // confirmation off does not bring it back.
            if (cur && mContext.objConfirmBtn)
            {
                mContext.objConfirmBtn.SetActive(false);
            }
        }

        private void _OnClickConfirm(GameObject go)
        {
            TSingleton<BanSelHeroSystem>.GetInstance().HeroSelection.RequestConfirmSelection();
        }
    }
}
