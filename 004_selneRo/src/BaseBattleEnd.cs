/*
 * Gathers a finished battle's results for the settlement screen, and gives that screen helpers to
 * fill its widgets and to leave the battle. The constructor reads the guide-map flag and then
 * loads the report. In PVP, scores and rewards come from the current combat reporter data; in
 * other modes, kill counts and time come from team statistics and the reward fields are zeroed.
 * SetData then works out the coin totals, the positive-battle flag and the league score.
 * SetPlayerInfo, SetTalentStoneAward and GetWarnString read those fields, while
 * CloseBattleEndPanel tears down the scene, leaves voice and switches to the loading state.
 */
using UnityEngine;
using System.Collections;
using evvaRa.Charactor;
using galvaTra.FX;
using selneRo.Project.Assets.Scripts.DataManager.CombatReporter;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.RemoteScript;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using PlayerUIManager;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.Others;
using galvaTra.Charactor;
using Voice;
using selneRo.GameLogic.Others;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.UIDataManager;
using static evvaRa.Charactor.CharactorDataDefine;
public class BaseBattleEnd
{
    /// <summary>
    /// Calls Init, so a new instance already holds the report and the derived totals.
    /// </summary>
    public BaseBattleEnd()
    {
        Init();
    }
	// 战斗结算结果数据
    public Combat_Result battleResult { get; private set; }
    /// <summary>
    /// Set only on the PVP path; in other modes it keeps its default value.
    /// </summary>
    public BattleEndReason endReason { get; private set; }
    public int allyTotalScore { get; private set; }
    public int enemyTotalScore { get; private set; }
    public bool isCorpsTeam { get; private set; }
    public int corpsScore { get; private set; }
    public int battleTotalTime { get; private set; }
    public int godHonor { get; private set; }
    public int godStone { get; private set; }
    public int baseCoin { get; private set; }
    /// <summary>
    /// Derived from firstWinCoin, so a guide battle, which never receives first-win coin in PVE,
    /// never counts as a first win.
    /// </summary>
    public bool isFirstWin { get { return firstWinCoin > 0; } }
    public int firstWinCoin { get; private set; }
    public int totalCoin { get; private set; }
    public int totalBaseCoin { get; private set; }
    public bool isHasDouble { get; set; }
    public bool isIdle { get; private set; }
    /// <summary>
    /// Added into the coin factor in SetData; the PVE path never sets it, so there it stays 0.
    /// </summary>
    public float xTimesCoin { get; private set; }
    public float activityAwardTimes { get; private set; }
    public bool isPositiveBattle { get; private set; }
    public int leagueScore { get; private set; }
    public int honor { get; private set; }
    public CampType winCamp { get; private set; }
    public int MvpCharID { get; private set; }
    public int MvpCoinAward { get; private set; }
    /// <summary>
    /// Requires a CR_OK result and a positive base coin, so it is always false on the PVE path,
    /// which sets baseCoin to 0.
    /// </summary>
    public bool IsValidOfWinCard { get { return (battleResult == Combat_Result.CR_OK) && (baseCoin > 0); } }
    public int HeroExp { get; private set; } //经验
    // 战斗结算结果数据

    // 战斗结算结果记录条目数据
    public IDictionary<int, BattleEndData> battleItemDataDic;
    /// <summary>
    /// Maps a talent stone key to its dropped count; SetTalentStoneAward tolerates null here and
    /// then clears every slot.
    /// </summary>
    public IDictionary<int, int> dropTalentStoneDic;
    // 战斗结算结果记录条目数据

	public bool bTeachEnd;
    /// <summary>
    /// Stays null until the first load and serves as the guard that keeps the report-based fields
    /// from being read twice.
    /// </summary>
    private CombatReporterData mReportData = null;
    /// <summary>
    /// Cached by the first SetCharactorState call that finds the main hero, together with
    /// m_defaultAnim.
    /// </summary>
    private GameObject mActorObj = null;
    private BattleEndItem_UI[] mPlayers;
    private string m_defaultAnim = string.Empty;

    #region 单例数据
    /// <summary>
    /// Read live from user data each time, so it reflects the card count at the moment of the call.
    /// </summary>
    public bool haveWinCard { get { return UserData.GetInstance().charWinDoubleCardCount > 0; } }
    #endregion

    #region 初始化
    void Init()
    {
		// Must be set before GetBattleReport, because the PVE loader checks it.
		bTeachEnd = CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.CMM_Guide;
        GetBattleReport();
    }
    #endregion

    #region 战报数据获取
    /// <summary>
    /// 获取战报
    /// </summary>
    public void GetBattleReport()
    {
		// Every combat model other than CM_PVP goes through the PVE loader.
		if (CombatDataRemoteManager.GetInstance().comBatModel == CombatModel.CM_PVP)
        {
            GetPVPBattleReport();
        }
        else
        {
            GetPVEBattleReport();
        }
        // Runs after either loader, so the totals are always derived from the fields just filled.
        SetData();
    }

    /// <summary>
    /// 获取PVP战报
    /// </summary>
    void GetPVPBattleReport()
    {
        if (mReportData == null)
        {
            mReportData = LevelInfoManager.GetInstance().CurrentCombatReporterData;
            // The ally score counts rivals killed, and the enemy score counts heroes killed on the
            // player's own side.
            allyTotalScore = mReportData.GetValue((int)CombatReporterPro.KillRivalNum);
            enemyTotalScore = mReportData.GetValue((int)CombatReporterPro.KillHeroNum);
            battleItemDataDic = mReportData.DicBattleEndData;
            battleTotalTime = mReportData.GetValue((int)CombatReporterPro.CombatTime);
            // The stored end-reason value is cast to Combat_Result; later code compares it with
            // CR_OK and CR_FAIL.
            battleResult = (Combat_Result)mReportData.GetValue((int)CombatReporterPro.CombatEndReason);
            isCorpsTeam = mReportData.isCorpsTeam;
            corpsScore = mReportData.GetValue((int)CombatReporterPro.CorpsScore);
            godHonor = mReportData.GetValue(1012);
            godStone = mReportData.GetValue((int)CombatReporterPro.Stone);
            baseCoin = mReportData.GetValue((int)CombatReporterPro.TotalMoney);
            firstWinCoin = mReportData.FirstWinCoinCount;
            dropTalentStoneDic = mReportData.DropRewardDataDic;
            isHasDouble = mReportData.IsDouble;
            isIdle = mReportData.IsIdle;
            xTimesCoin = mReportData.coinTimes;
            endReason = (BattleEndReason)mReportData.GetValue((int)CombatReporterPro.CombatEndSubReason);
            honor = mReportData.GetValue(1010);
            activityAwardTimes = mReportData.activityAwardTimes;
            winCamp = mReportData.winCamp;
            MvpCharID = mReportData.MVPCharID;
            MvpCoinAward = mReportData.MVPCoinAward;
            HeroExp = mReportData.HeroExp;
        }
    }

    /// <summary>
    /// 获取PVE战报
    /// </summary>
    void GetPVEBattleReport()
    {
        TeamStatics teamStatics_Ally;
        // The kill count is updated only when team statistics are found; otherwise the old value,
        // 0 on a new instance, remains. Unlike the report fields, this runs on every call.
        bool getBattleInfo = LevelInfoManager.GetInstance().GetTeamStatics(LevelInfoManager.GetInstance().PlayerTeamID, out teamStatics_Ally);
        if (getBattleInfo == true)
            allyTotalScore = teamStatics_Ally.m_KillRoles[EACTORROLETYPE.EART_PLAYER_HERO].Value;

        TeamStatics teamStatics_Enemy;
        getBattleInfo = LevelInfoManager.GetInstance().GetTeamStatics(LevelInfoManager.GetInstance().EnmyTeamID, out teamStatics_Enemy);
        if (getBattleInfo == true)
            enemyTotalScore = teamStatics_Enemy.m_KillRoles[EACTORROLETYPE.EART_PLAYER_HERO].Value;

        // Time in PVE comes from the level timer rather than from the reporter data.
        battleTotalTime = (int)LevelInfoManager.GetInstance().BattleTimer;

        if (mReportData == null)
        {
            mReportData = LevelInfoManager.GetInstance().CurrentCombatReporterData;

            CombatEndArgs report = LevelInfoManager.GetInstance().PVECombatReport;
            // Only a win by the player's own team counts as CR_OK; any other winning team ID
            // yields CR_FAIL.
            if (report.WinTeam == LevelInfoManager.GetInstance().PlayerTeamID)
            {
                battleResult = Combat_Result.CR_OK;
            }
            else
            {
                battleResult = Combat_Result.CR_FAIL;
            }

			// Guide battles get no first-win coin, so firstWinCoin stays 0 and isFirstWin stays
			// false.
			if (!bTeachEnd)
			{
				firstWinCoin = mReportData.FirstWinCoinCount;
			}
        }

        //赋予空值
        isCorpsTeam = false;
        corpsScore = 0;
        godHonor = 0;
        godStone = 0;
        // These resets run on every PVE call. With baseCoin at 0, IsValidOfWinCard is false and
        // totalCoin in SetData reduces to firstWinCoin.
        baseCoin = 0;
        isHasDouble = false;
        isIdle = false;
    }

    /// <summary>
    /// 设置战报数据
    /// </summary>
    void SetData()
    {
        // The coin factor starts at 0, not 1. Example: double on (1), a valid win card with one
        // held (+1), xTimesCoin 0.5 and activity 0.2 give 2.7; with baseCoin 100 and firstWinCoin
        // 30, totalCoin is floor(270)+30 = 300. With no double, no card and zero multipliers,
        // totalCoin is just firstWinCoin.
        float baseNum = isHasDouble ? 1f : 0;
        if (IsValidOfWinCard)
        {
            baseNum += (UserData.GetInstance().charWinDoubleCardCount > 0) ? 1f : 0;
        }
        baseNum += xTimesCoin + activityAwardTimes;
        totalCoin = Mathf.FloorToInt(baseNum * baseCoin) + firstWinCoin;
        // Excludes the first-win part again, so in the example above totalBaseCoin is 270.
        totalBaseCoin = totalCoin - firstWinCoin;
		// False for ladder, 5v5 arena, any 3v3, a surrender loss with no base coin, or an idle
		// player. These are the same conditions GetWarnString tests, so a non-positive battle
		// matches one of its warning branches.
		isPositiveBattle = !(CombatDataRemoteManager.GetInstance().comBatModel == CombatModel.CM_LADDER ||
			(CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.CMM_Arena && CombatDataRemoteManager.GetInstance().TeamMode == CombatTeamMode.CTM_5V5) ||
			CombatDataRemoteManager.GetInstance().TeamMode == CombatTeamMode.CTM_3V3 ||
			(battleResult == Combat_Result.CR_FAIL && endReason == BattleEndReason.Player_Capitulate && baseCoin <= 0) || 
            isIdle);

        // Relies on the enum order: every team mode at or after CTM_CorpsVs7 reports the corps
        // score as league score and clears corpsScore.
        if ((int)CombatDataRemoteManager.GetInstance().TeamMode >= (int)CombatTeamMode.CTM_CorpsVs7)
        {
            leagueScore = corpsScore;
            corpsScore = 0;
        }

        // When offline, the level timer overrides any time taken from the report.
        if (RemoteManager.GetInstance().OffLine)
            battleTotalTime = (int)LevelInfoManager.GetInstance().BattleTimer;
    }

    /// <summary>
    /// 获取警告文字
    /// </summary>
    /// <returns></returns>
    public string GetWarnString()
    {
		// The first matching branch decides the text; when no condition holds, the result is an
		// empty string.
		string warnText = string.Empty;
		if (CombatDataRemoteManager.GetInstance().comBatModel == CombatModel.CM_LADDER)
        {
            warnText = UIStringHelper.GetUIStringInfo((int)StringTable.LadderEndPromot);
        }
        else if (CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.CMM_Arena && CombatDataRemoteManager.GetInstance().TeamMode == CombatTeamMode.CTM_5V5)
        {
            warnText = UIStringHelper.GetUIStringInfo((int)StringTable.Arean5v5EndPromot);
        }
		else if (CombatDataRemoteManager.GetInstance().TeamMode == CombatTeamMode.CTM_3V3)
        {
			// Within 3v3, only the Arena3V3 map gets the arena text; every other 3v3 map gets the
			// meeting text.
			if (CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.CMM_Arena3V3)
			{
				warnText = UIStringHelper.GetUIStringInfo((int)StringTable.Arean3v3EndPromot);
			}
			else
			{
            	warnText = UIStringHelper.GetUIStringInfo((int)StringTable.MettingEndPromot);
			}
        }
        else if (battleResult == Combat_Result.CR_FAIL && endReason == BattleEndReason.Player_Capitulate && baseCoin <= 0)
        {
            warnText = UIStringHelper.GetUIStringInfo((int)StringTable.CapitulateReward);
        }
        else if (isIdle)
        {
            warnText = UIStringHelper.GetUIStringInfo((int)StringTable.PublicEndPromot);
        }
        return warnText;
    }
    #endregion

    #region 角色显示
    /// <summary>
    /// On the first call that finds the main hero, caches its GameObject and picks CAT_SHOW_1 if
    /// its team won, otherwise CAT_SHOW. Later calls only toggle the object and, when showing it,
    /// replay that animation.
    /// </summary>
    public void SetCharactorState(bool bActive)
    {
        // 显示或关闭玩家对于英雄的显示
        if (mActorObj == null)
        {
			DynamicCharactor playerSelf = DynamicCharactorMgr.GetInstance().FindCharactor(LevelInfoManager.GetInstance().GetMainHeroID());
            if (playerSelf != null)
            {
                mActorObj = playerSelf.gameObject;
                CharactorAnimType animType = CharactorAnimType.CAT_SHOW;
                if (LevelInfoManager.GetInstance().WinTeam.Value == playerSelf.TeamID)
                    animType = CharactorAnimType.CAT_SHOW_1;

                if (playerSelf.staticData != null)
                    m_defaultAnim = CharactorAnimationDataMgr.GetInstance().GetAnimationName(playerSelf.staticData.RoleID, animType);
            }
        }

        if (mActorObj != null)
        {
            mActorObj.SetActive(bActive);
            if (bActive)
            {
                // An empty name means no static data or no animation was found, so nothing is
                // played.
                if (m_defaultAnim != string.Empty)
                {
                    mActorObj.animation.Play(m_defaultAnim);
                }
            }
        }

        // On show maps, hiding also hides the player's teammates' heroes other than the main hero;
        // showing does not turn them back on.
        if (CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.CMM_Show)
        {
            if (bActive == false)
            {
                List<DynamicCharactor> ActorList = new List<DynamicCharactor>();

                DynamicCharactorMgr.GetInstance().GetActorByFilterFun((DynamicCharactor actor1) =>
                {
                    if (actor1 == null)
                        return false;
                    if (actor1.staticData.RoleType != EACTORROLETYPE.EART_PLAYER_HERO)
                        return false;
                    if (actor1.TeamID != LevelInfoManager.GetInstance().PlayerTeamID)
                        return false;
					if (actor1.InstanceID == LevelInfoManager.GetInstance().GetMainHeroID())
                        return false;

                    return true;
                }, ActorList);

                for (int i = 0; i < ActorList.Count; i++)
                {
                    ActorList[i].gameObject.SetActive(bActive);
                }
            }
        }
    }

    /// <summary>
    /// Slot 0 is kept for the player's own hero, and teammates fill slots 1 onward in list order;
    /// teammates beyond the array are skipped. Example: 5 slots and self third in the team gives
    /// teammates 1 and 2 slots 1 and 2, self slot 0, and teammates 4 and 5 slots 3 and 4. Each
    /// lambda captures its own pTex, so the asynchronous callbacks write to the right slot.
    /// </summary>
    public void SetHeroTextures(UITexture[] heroTexs)
    {
        if (heroTexs == null || heroTexs.Length <= 0)
            return;

        CombatTeamInfo teamInfo = null;
        if (!CombatDataRemoteManager.GetInstance().GetTeamInfo(LevelInfoManager.GetInstance().PlayerTeamID, out teamInfo))
            return;

        int index = 1;
        for (int i = 0, count = teamInfo.teamCharList.Count; i < count; i++)
        {
            if (teamInfo.teamCharList[i].charId == UserData.GetInstance().charId)
            {
                UITexture pTex = heroTexs[0];
                HeroPictureManager.Instance.GetHeroSkinHalfBody(teamInfo.teamCharList[i].combatHero.heroSkin_id, (Texture2D tex) => { pTex.mainTexture = tex; });
            }
            else if (index < heroTexs.Length)
            {
                UITexture pTex = heroTexs[index];
                HeroPictureManager.Instance.GetHeroSkinHalfBody(teamInfo.teamCharList[i].combatHero.heroSkin_id, (Texture2D tex) => { pTex.mainTexture = tex; });
                index++;
            }
        }
    }

	/// <summary>
	/// Sets only the player's own hero head texture, looked up by hero_id; nothing changes if the
	/// player is not in the team list.
	/// </summary>
	public void SetHeroTextures(UITexture heroTexs)
    {
        if (heroTexs == null)
            return;

        CombatTeamInfo teamInfo = null;
        if (!CombatDataRemoteManager.GetInstance().GetTeamInfo(LevelInfoManager.GetInstance().PlayerTeamID, out teamInfo))
            return;

        for (int i = 0, count = teamInfo.teamCharList.Count; i < count; i++)
        {
            if (teamInfo.teamCharList[i].charId == UserData.GetInstance().charId)
            {
                UITexture pTex = heroTexs;
                HeroPictureManager.Instance.GetHeroHeadTexture2(teamInfo.teamCharList[i].combatHero.hero_id, (Texture2D tex) => { pTex.mainTexture = tex; });
            }
        }
    }

	/// <summary>
	/// Loads the head texture for the given hero ID directly, without consulting team info.
	/// </summary>
	public void SetHeroTextures(UITexture heroTexs, int heroID)
	{
		if (heroTexs == null)
			return;

        UITexture pTex = heroTexs;
        HeroPictureManager.Instance.GetHeroHeadTexture2(heroID, (Texture2D tex) => { pTex.mainTexture = tex; });
	}
	#endregion

    #region 玩家信息
    /// <summary>
    /// Keeps the array and updates only items whose character ID has an entry in battleItemDataDic;
    /// other items are left unchanged.
    /// </summary>
    public void SetPlayerInfo(BattleEndItem_UI[] players)
    {
        if (players == null)
        {
            Debug.LogError("Battle End Players is null!");
            return;
        }
        this.mPlayers = players;
        for (int i = 0, playersLen = players.Length; i < playersLen; i++)
        {
            int charID = players[i].CurrentCharID;
            if (battleItemDataDic.ContainsKey(charID))
            {
                BattleEndData data = battleItemDataDic[charID];
                players[i].UpdateItemInfo(data);
            }
        }
    }

    /// <summary>
    /// Returns the first item whose tag matches, or null when the array is null or nothing matches.
    /// </summary>
    public static BattleEndItem_UI GetPlayerInfo(BattleEndItem_UI[] players, PlayerTag tag)
    {
        if (players == null)
        {
            return null;
        }

        for (int i = 0, len = players.Length; i < len; i++)
        {
            if (players[i].CurrentPlayerTag == tag)
            {
                return players[i];
            }
        }
        return null;
    }

    #endregion

    #region 天赋石显示
    /// <summary>
    /// Dictionary entries fill the slots in enumeration order, and entries beyond the slot count
    /// are ignored. Unless bPlayDoubleAnim is set, each count is scaled by 1 + activity + double +
    /// valid win card. Example: count 4, double, valid card and activity 0.5 give floor(4 × 3.5) =
    /// 14. With bPlayDoubleAnim the raw count is passed.
    /// </summary>
    public void SetTalentStoneAward(GameObject[] talentStones,bool bPlayDoubleAnim = false)
    {
        if (talentStones == null)
        {
            Debug.LogError("The talentStones is null!");
            return;
        }

        // Starts at -1 so the increment at the top of the loop gives slot 0 to the first entry.
        int talentIndex = -1;
        int talentItemCount = talentStones.Length;
        if (dropTalentStoneDic != null)
        {
            foreach (var item in dropTalentStoneDic)
            {
                talentIndex++;
                if (talentIndex < talentItemCount)
                {
                    BattleEndTalentStoneAwardItem talentItem = talentStones[talentIndex].GetComponent<BattleEndTalentStoneAwardItem>();
                    if (talentItem != null)
                    {
                        float awardIndex = isHasDouble ? 1f : 0;
                        if (haveWinCard && IsValidOfWinCard)
                        {
                            awardIndex += 1;
                        }
                        if (bPlayDoubleAnim == true)
                        {
                            talentItem.SetTalentStone(item.Key, item.Value, isHasDouble);
                        }
                        else
                        {
                            talentItem.SetTalentStone(item.Key, Mathf.FloorToInt(item.Value * (1 + activityAwardTimes + awardIndex)), isHasDouble);
                        }
                    }
                }
            }
        }
        // Moves past the last filled slot so the loop below clears the rest with zero. With a null
        // dictionary the index goes from -1 to 0, so every slot is cleared.
        talentIndex++;
        for (; talentIndex < talentItemCount; talentIndex++)
        {
            BattleEndTalentStoneAwardItem talentItem = talentStones[talentIndex].GetComponent<BattleEndTalentStoneAwardItem>();
            if (talentItem != null)
            {
                talentItem.SetTalentStone(0, 0, isHasDouble);
            }
        }
    }
    #endregion

    #region 功能性按钮UI隐藏
    /// <summary>
    /// Hides the report button only for ladder and 5v5 arena battles; in every other mode it is
    /// left as it is.
    /// </summary>
    public void HideReportButton(GameObject reportBtn)
    {
		if (CombatDataRemoteManager.GetInstance().comBatModel == CombatModel.CM_LADDER ||
		    (CombatDataRemoteManager.GetInstance().MapMode == CombatMapMode.CMM_Arena && CombatDataRemoteManager.GetInstance().TeamMode == CombatTeamMode.CTM_5V5))
        {
            if (reportBtn != null)
            {
                reportBtn.SetActive(false);
            }
        }
    }
    #endregion

    #region 关闭战斗结算场景
    /// <summary>
    /// Order matters: promotion states are updated, then the panel's siblings are removed, voice is
    /// left on mobile, touch events and the camera root are destroyed, and to_view is set before
    /// the switch to the loading state, which carries that target.
    /// </summary>
    public void CloseBattleEndPanel(Transform panel)
    {
        Debug.Log("zz::BaseBattleEnd::CloseBattleEndPanel");
        BattleModeManager.GetInstance().UpdateActivatePromotionState();
        BattleModeManager.GetInstance().UpdateActivate5v5PromotionState();
        if (panel != null)
        {
            // The panel itself survives; every sibling under its parent is destroyed.
            DestroyOtherObject(panel.parent, panel, true);
        }

        if (VoiceMgr.HasInited)
        {
            if (UserData.GetInstance().YuYinOpen || VoiceMgr.GetInstance().GetRoomVoiceOpen())
            {
                // Voice leave, the mic event clearing and turning room voice off happen only on
                // Android and iPhone players.
                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
                {
                    VoiceMgr.GetInstance().Leave(string.Empty, (errcode, parameters) =>
                    {
                        Debug.Log("BaseBattleEnd.Voice.Leave() callback" + errcode + " params = " + parameters);
                    });

                    VoiceMgr.GetInstance().ClearMicEvent();
                    VoiceMgr.GetInstance().SetRoomVoiceOpen(false);
                }
            }
        }

        EasyTouch.ClearEvent();
        GameObject mCameraRoot = GameObject.Find("camera_root");
        GameObject.DestroyImmediate(mCameraRoot);

        if (RemoteManager.GetInstance().OffLine)
        {
            // Offline play returns to the prepare state, and online play returns to the main menu.
            LoadingLevelConfig.to_view = selneRo.Project.Assets.Scripts.GameStates.GameState.GS_PREPARE;
        }
        else
        {
            LoadingLevelConfig.to_view = selneRo.Project.Assets.Scripts.GameStates.GameState.GS_MAINMENU;
        }
        GameStateManager.GetInstance().ChangeState(selneRo.Project.Assets.Scripts.GameStates.GameState.GS_LOADING_LEVEL);
        RemoteManager.GetInstance().DisposeCombatServer();
        // The combat server is pinged only when Shutdown returns false.
        if (!ZapyaAndroid.Instance.Shutdown())
        {
            RemoteManager.GetInstance().PingCombatServer();
        }
    }
    #endregion

    #region 移除战斗面板

    /// <summary>
    /// Moves SignalMono.sGo under the shown transform so it is not deactivated with the siblings,
    /// then deactivates every other child of the parent.
    /// </summary>
    public void HideOtherObject(Transform parent, Transform showTrans)
    {
        if (SignalMono.sGo)
        {
            SignalMono.sGo.transform.parent = showTrans;
        }
        if (parent != null)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                if (parent.GetChild(i) != showTrans)
                {
                    parent.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
        if (parent != null)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                if (parent.GetChild(i) != showTrans)
                {
                    parent.GetChild(i).gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Removes every child of the parent except showTrans.
    /// </summary>
    public void DestroyOtherObject(Transform parent, Transform showTrans, bool bImmediate)
    {
        if (parent != null)
        {
            // DestroyImmediate removes the child at once, so the children are walked from the last.
            for (int i = parent.childCount - 1; i >= 0; i--)
            {
                if (parent.GetChild(i) != showTrans)
                {
                    GameObject.DestroyImmediate(parent.GetChild(i).gameObject);
                }
            }
        }
    }
    #endregion

    /// 释放
    public void Dispose()
    {
        // Only the capitulate system is disposed here.
        CapitulateSystem.GetInstance().Dispose();
    }

    #region static
    public static void ShowMessageDownPanel()
    {
        // 进入观察者模式后不显示下载高清资源提示
        if (LevelInfoManager.GetInstance().m_bObserverMode)
            return;

        // Frame counts at or above FrameLimit+10 with high or very high quality show one prompt,
        // and counts below FrameLimit with middle or very high quality show another. Counts in
        // between show neither, and a set checkbox suppresses both.
        if (SignalMono.Frame >= ServerInfoManager.GetInstance().FrameLimit + 10)
        {
            if (QualityManager.GetInstance().QualitySetter == EffectQuality.EQ_High || QualityManager.GetInstance().QualitySetter == EffectQuality.EQ_VeryHigh)
            {
                if (!MessageDownPanel.IsCheckBox())
                    UIManager.Instance.GetPanel<MessageDownPanel>("UIPrefab/MessageDownPanel", true).ShowText(UIStringHelper.GetUIStringInfo(1154));
            }
        }
        if (SignalMono.Frame < ServerInfoManager.GetInstance().FrameLimit)
        {
            if (QualityManager.GetInstance().QualitySetter == EffectQuality.EQ_Middle || QualityManager.GetInstance().QualitySetter == EffectQuality.EQ_VeryHigh)
            {
                if (!MessageDownPanel.IsCheckBox())
                    UIManager.Instance.GetPanel<MessageDownPanel>("UIPrefab/MessageDownPanel", true).ShowText(UIStringHelper.GetUIStringInfo(1153));
            }
        }
    }
    /// <summary>
    /// True when the normal version URL is null or empty.
    /// </summary>
    public static bool IsEmptyDownVersionUrl()
    {
        return string.IsNullOrEmpty(ServerInfoManager.GetInstance().NormalVersionUrl);
    }
    /// <summary>
    /// Allowed only while the simple version is in use and the frame count is at least FrameLimit.
    /// </summary>
    public static bool CouldDownHDVersion()
    {
        return ServerInfoManager.GetInstance().Simple && !(SignalMono.Frame < ServerInfoManager.GetInstance().FrameLimit);
    }
    /// <summary>
    /// The mirror of CouldDownHDVersion: not simple and below FrameLimit, so both can never be true
    /// at once.
    /// </summary>
    public static bool CouldDownSimpleVersion()
    {
        return !ServerInfoManager.GetInstance().Simple && SignalMono.Frame < ServerInfoManager.GetInstance().FrameLimit;
    }
    #endregion
}
