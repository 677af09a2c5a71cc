/*
 * Drives one player slot of the ban-and-pick screen through three states that share the slot's UI
 * context and player info from the base class. The ban state fills in name, flag, head icon and
 * gray look, then highlights the slot while its player is the current ban operator. The select
 * state highlights the slot while its player may pick, swaps the head icon for the picked hero,
 * and un-grays the slot once the pick is confirmed. Each state adds its model and player listeners
 * in OnEnter and removes the same ones in OnExit, so the two must stay paired. The finish state
 * does nothing.
 */
namespace selneRo.Project.UIScript
{
    using UnityEngine;
    using UnityEngine.Events;
    using selneRo.GameLogic.GameHallLogic.SelectHero;
    using selneRo.GameLogic.UILogic;
    using selneRo.Project.Assets.Scripts.DataManager;
    using selneRo.Project.Assets.Scripts.DataManager.Combat;
    using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
    using selneRo.Project.Assets.Scripts.UIDataManager;
    using selneRo.RemoteScript;
    using galvaTra.Audio;
    using cybeZo;

    internal class BPI_BanState : BanPlayerItemBaseState
    {
        public BPI_BanState()
        {
        }

        //////////////////////////////////////////////////////////////////////////

        public override BPI_StateType StateType
        {
            get
            {
                return BPI_StateType.BanState;
            }
        }

        //////////////////////////////////////////////////////////////////////////

        public override void OnEnter(BPI_StateType lastState)
        {
            // Fill the static slot visuals before listening, so a later operator change only
            // toggles highlight and ban marks.
            _SetCharInfo();

            BanSelHeroModel modelInstance = TSingleton<BanSelHeroModel>.GetInstance();
            // Removed again in OnExit; a listener left behind would keep toggling this slot after
            // the ban phase ends.
            modelInstance.GetBanOpMgr().AddCurOperatorListener(_OnBanOperatorChanged);
        }

        public override void OnExit(BPI_StateType nextState)
        {
            BanSelHeroModel modelInstance = TSingleton<BanSelHeroModel>.GetInstance();
            modelInstance.GetBanOpMgr().RemoveCurOperatorListener(_OnBanOperatorChanged);

            // Clear the ban-phase marks on exit so they do not carry into the next state.
            ShowHighlight(false);
            _ShowInBan(false);
        }

        /// <summary>
        /// Each early return below (no context, no player info, no combat data) leaves the slot
        /// exactly as it was.
        /// </summary>
        private void _SetCharInfo()
        {
            if (null == mContext)
            {
                return;
            }

            BanPlayerInfo playerInfo = GetContextPlayerInfo();
            if (null == playerInfo)
            {
                return;
            }

            CombatCharInfo combatCharInfo = TSingleton<CombatDataRemoteManager>.GetInstance().GetCombatChar(playerInfo.PlayerCharID);
            if (null == combatCharInfo)
            {
                return;
            }

            // Observers see real names and flags for both teams; players see them only for their
            // own team.
            if (TSingleton<LevelInfoManager>.GetInstance().m_bObserverMode)
            {
                if (mContext.lbPlayerName)
                {
                    mContext.lbPlayerName.text = combatCharInfo.charName;
                }

                //国籍
                CountryFlag.SetCountryFlag(mContext.countryIcon, combatCharInfo.CountryID);
            }
            else
            {
                if (playerInfo.teamType == TeamType.OtherTeam)
                {
                    if (mContext.lbPlayerName)
                    {
                        // Opponents are hidden behind a UI string plus a one-based seat number,
                        // e.g. SeatPosition 2 gives the suffix 3; their flag is set with country
                        // id 0.
                        mContext.lbPlayerName.text = UIStringHelper.GetUIStringInfo(846) + (playerInfo.SeatPosition + 1);
                    }

                    //国籍
                    CountryFlag.SetCountryFlag(mContext.countryIcon, 0);
                }
                else
                {
                    if (mContext.lbPlayerName)
                    {
                        mContext.lbPlayerName.text = combatCharInfo.charName;
                    }

                    //国籍
                    CountryFlag.SetCountryFlag(mContext.countryIcon, combatCharInfo.CountryID);
                }
            }

						// The local user's own slot is drawn in yellow, all others in white.
						bool hostPlayer = playerInfo.PlayerCharID == TSingleton<UserData>.GetInstance().charId;//真人判断
		        if (mContext.lbPlayerName)
		        {
			        mContext.lbPlayerName.color = hostPlayer ? Color.yellow : Color.white;
		        }

            if (mContext.texHeadIcon)
            {
                // Show the default icon at once, since the summoner icon is fetched
                // asynchronously.
                mContext.texHeadIcon.mainTexture = BanPlayerItem.DefaultIcon;
            }

            int serverId = combatCharInfo.ServerID;
            int charHead = combatCharInfo.CharIcon;
            TSingleton<SummonerIconMgr>.GetInstance().GetCharIcon(serverId, charHead, delegate(object obj)
            {
                // The icon may arrive after the phase has moved on; it is applied only while still
                // in the ban phase, so it cannot overwrite the hero picture the select state sets
                // on the same texture.
                if (mContext.texHeadIcon && (TSingleton<BanSelHeroModel>.GetInstance().GetStateMgr().CurrentGlobalState == BanGlobalState.InBan))
                {
                    mContext.texHeadIcon.mainTexture = TSingleton<SummonerIconMgr>.GetInstance().GetCharIcon(serverId, charHead);
                }
            });

            // The slot starts grayed; in the select state it is un-grayed when the pick is
            // confirmed.
            ShowItemGray(true);

            SetCorpsIcon(combatCharInfo.corpsServerID, combatCharInfo.corpsIconID);
        }
        /// <summary>
        /// Only hides the corps icon object when a context exists; neither id is read.
        /// </summary>
        private void SetCorpsIcon(int corpsServerId, int corpsIconId)
        {
            if (this.mContext != null)
            {
                if (this.mContext.objCorpsIcon)
                {
                    this.mContext.objCorpsIcon.SetActive(false);
                }
            }
        }
        /// <summary>
        /// cur is the character id of the player now banning; exactly the matching slot lights up
        /// and every other slot clears.
        /// </summary>
        private void _OnBanOperatorChanged(int cur, int last)
        {
            bool highlight = false;
            BanPlayerInfo playerInfo = GetContextPlayerInfo();
            if ((null != playerInfo) && (playerInfo.PlayerCharID == cur))
            {
                highlight = true;
            }

            ShowHighlight(highlight);
            _ShowInBan(highlight);
        }
    }

    //////////////////////////////////////////////////////////////////////////

    internal class BPI_SelectState : BanPlayerItemBaseState
    {
        public BPI_SelectState()
        {
        }

        //////////////////////////////////////////////////////////////////////////

        public override BPI_StateType StateType
        {
            get
            {
                return BPI_StateType.SelectState;
            }
        }
        
        //////////////////////////////////////////////////////////////////////////
        public override void OnEnter(BPI_StateType lastState)
        {
            // Start from a cleared highlight; it is set again when the select operators change.
            ShowHighlight(false);
            _ShowInSelect(false);

            BanSelHeroModel modelInstance = TSingleton<BanSelHeroModel>.GetInstance();
            modelInstance.GetSelOpMgr().AddOperatorsListener(_OnSelectOperatorChanged);

            BanPlayerInfo playerInfo = GetContextPlayerInfo();
            if (null != playerInfo)
            {
                // These two listeners are tied to this player's info and are removed in OnExit.
                playerInfo.AddSelectHeroIDListener(OnSelectHeroChanged);
                playerInfo.AddConfirmStateListener(OnConfirmStateChanged);
            }
        }

        public override void OnExit(BPI_StateType nextState)
        {
            BanSelHeroModel modelInstance = TSingleton<BanSelHeroModel>.GetInstance();
            modelInstance.GetSelOpMgr().RemoveOperatorsListener(_OnSelectOperatorChanged);

            BanPlayerInfo playerInfo = GetContextPlayerInfo();
            if (null != playerInfo)
            {
                playerInfo.RemoveSelectHeroIDListener(OnSelectHeroChanged);
                playerInfo.RemoveConfirmStateListener(OnConfirmStateChanged);
            }

            ShowHighlight(false);
            _ShowInSelect(false);
        }

        private void _OnSelectOperatorChanged()
        {
            bool highlight = false;
            BanPlayerInfo playerInfo = GetContextPlayerInfo();
            // Unlike the ban phase, several players may be allowed to pick, so each slot asks the
            // manager about its own player.
            if (null != playerInfo && TSingleton<BanSelHeroModel>.GetInstance().GetSelOpMgr().CanPlayerOperate(playerInfo.PlayerCharID))
            {
                highlight = true;
            }

            ShowHighlight(highlight);
            _ShowInSelect(highlight);
        }

        private void OnSelectHeroChanged(int cur, int last)
        {
            if (null == mContext)
            {
                return;
            }

            // A hero id of 0 or below means nothing is picked, so the default icon is shown
            // instead.
            if (cur <= 0)
            {
                if (mContext.texHeadIcon)
                {
                    mContext.texHeadIcon.mainTexture = BanPlayerItem.DefaultIcon;
                }

                return;
            }

            // The texture is loaded asynchronously and set on arrival, if the head texture still
            // exists.
            HeroPictureManager.Instance.GetHeroHeadTexture2(cur, (Texture2D tex) =>
            {
                if (mContext.texHeadIcon != null)
                {
                    mContext.texHeadIcon.mainTexture = tex;
                }
            });
        }

        private void OnConfirmStateChanged(bool cur, bool last)
        {
            // A confirmed pick removes the gray and the "selecting" mark; withdrawing the
            // confirmation grays the slot again.
            bool gray = !cur;
            ShowItemGray(gray);
            if (cur)
            {
                _ShowInSelect(false);
            }
        }
    }


    //////////////////////////////////////////////////////////////////////////
    
    internal class BPI_FinishState : BanPlayerItemBaseState
    {
        public BPI_FinishState()
        {
        }

        public override BPI_StateType StateType
        {
            get
            {
                return BPI_StateType.Finish;
            }
        }

        public override void OnEnter(BPI_StateType lastState)
        {
        }

        public override void OnExit(BPI_StateType nextState)
        {
        }
    }
}
