using System.Collections.Generic;
using UnityEngine;
using LitJson;
using cybeZo;
using cybeZo.Unilua;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.DataManager.CombatReporter;
using selneRo.Project.Assets.Scripts.DataManager.Item;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.RemoteScript;

namespace selneRo.Project.Assets.Scripts.LevelScript.LevelConfig
{
    /// <summary>
    /// State of the level being played: the local player's team and camp, the battle flags the HUD
    /// watches, each team's statistics, loading progress and the global parameters.
    /// </summary>
    public class LevelInfoManager : TSingleton<LevelInfoManager>, System.IDisposable
    {
        private const string GLOBAL_PARAM_LUA = "GlobalParam";
        private const string COMBAT_PARAM_LUA = "CombatParam";

        public static LevelInfoManager Instance
        {
            get { return GetInstance(); }
        }

        public TSimpleNotifier<bool> m_BattleStarted = new TSimpleNotifier<bool>(false);
        public TSimpleNotifier<bool> m_BattleTeachStart = new TSimpleNotifier<bool>(false);
        public TSimpleNotifier<bool> m_AllLoaded = new TSimpleNotifier<bool>(false);
        public TSimpleNotifier<int> m_BattleInitRate = new TSimpleNotifier<int>(0);
        public TSimpleNotifier<bool> InCombatSever = new TSimpleNotifier<bool>(false);
        public TSimpleNotifier<int> WinTeam = new TSimpleNotifier<int>(0);
        public SimpleNotifier m_BattleTime = new SimpleNotifier(7200);
        public Dictionary<int, TSimpleNotifier<int>> m_AllPlayersLoadingProgress = new Dictionary<int, TSimpleNotifier<int>>();

        public bool m_bObserverMode = false;
        public VideoRecordState videoRecordState = VideoRecordState.NONE;
        public OBGameState obGameState = OBGameState.OB_Play;

        public bool BServerStart = false;
        public bool BattleOpened = false;
        public bool CanMoveCamera = true;
        public bool CurrentIsRecommendingDiamondItem = false;
        public bool DirSkillAuto = false;
        public bool ISOpenNewSkillOP = false;
        public bool ISTransForm = false;
        public bool PauseTeachGame = false;
        public bool isHaveFriendsList = false;
        public bool isEnterVoiceRoom = false;
        public bool FogOfWar = true;

        public int CurrentMapID = 0;
        public int ExposeRate = 100;
        public float FlashCD = 180f;
        public float Flash5V5CD = 150f;
        public float FlashDLD5V5CD = 150f;
        public float FlashRELAX5V5CD = 150f;
        /// <summary>Flash holds two charges instead of one.</summary>
        public bool DoubleFlash = false;
        public bool bShowAIobjectCollider = false;
        public int NextGameTime = 0;
        public float NextGameBeginTime = 0f;

        public List<FriendData> friendList = null;
        public List<ShopItemData> CurrentShopList = new List<ShopItemData>();
        public CombatReporterData CurrentCombatReporterData = null;
        public CombatEndArgs PVECombatReport = null;

        private int m_PlayerTeamID = 1;
        private int m_CurrentLevel = 0;
        private GameObject m_LevelController = null;
        private Dictionary<int, int> m_TeamActiveHero = new Dictionary<int, int>();
        private Dictionary<int, TeamStatics> m_TeamStatics = new Dictionary<int, TeamStatics>();
        private Dictionary<int, PlayerStatics> m_PlayerStatics = new Dictionary<int, PlayerStatics>();
        private Dictionary<int, int> m_PlayerHeros = new Dictionary<int, int>();
        private ActiveActorChangeArgs m_ActiveHeroArgs = null;

        /// <summary>
        /// Hears the combat server announce a battle from the hall (BattleInit): the battle is entered.
        /// </summary>
        public LevelInfoManager()
        {
            TSingleton<RemoteManager>.GetInstance().RegisterHandler((int)CombatStrategy.CombatNotify.BattleInit, _OnBattleAnnounced);
            m_BattleStarted.AddListener(_OnBattleStartedChanged);
        }

        /// <summary>
        /// The combat server's battle begins while no level runs: its map is the one to load, its notices are kept for
        /// the level, and InCombatSever turns true (the hall switches to the battle, which enters the level).
        /// </summary>
        private void _OnBattleAnnounced(JsonData init)
        {
            if (m_CurrentLevel == 1)
                return;
            TSingleton<CombatDataRemoteManager>.GetInstance().MapID = init.Keys.Contains("map") ? (int)init["map"] : 0;
            TSingleton<CombatStrategy>.GetInstance().ListenBeforeLevel(init);
            InCombatSever.Value = true;
        }

        /// <summary>
        /// Units of one team are friends; every other team is an enemy.
        /// </summary>
        public static bool IsFriend(int teamA, int teamB)
        {
            return teamA == teamB;
        }

        /// <summary>
        /// Seconds the battle has run: 7200 less the combat server's time notice, as the battle's clocks read it.
        /// </summary>
        public float BattleTimer
        {
            get { return 7200 - m_BattleTime.ValueInt; }
        }

        public int PlayerTeamID
        {
            get { return m_PlayerTeamID; }
            set { m_PlayerTeamID = value; }
        }

        public int CurrentTeamID
        {
            get { return m_PlayerTeamID; }
        }

        /// <summary>
        /// The team facing the player's: 2 for team 1 and 1 for team 2; a watcher's (no team of his own, 0) the second,
        /// the first being his side (GetTeamStatics), as the end panel's.
        /// </summary>
        public int EnmyTeamID
        {
            get { return m_PlayerTeamID == 1 || m_bObserverMode && m_PlayerTeamID == 0 ? 2 : 1; }
        }

        public CampType PlayerTeamCamp
        {
            get { return GetTeamCamp(m_PlayerTeamID); }
        }

        public CampType GetTeamCamp(int teamID)
        {
            TeamStatics statics;
            if (m_TeamStatics.TryGetValue(teamID, out statics))
                return statics.TeamCamp;
            return (teamID % 2 == 1) ? CampType.Sentinel : CampType.Scourge;
        }

        /// <summary>
        /// Switches to level 1 (a battle) or back to 0 (the hall). Entering a battle clears what the
        /// last one left behind and starts hearing the combat server; returns false for an unknown
        /// level.
        /// </summary>
        public bool ChangeCurrentLevel(int level, GameObject controller = null)
        {
            if (level < 0 || level > 1)
                return false;
            m_CurrentLevel = level;
            m_LevelController = controller;
            ResetBattle();
            // The battle's map is the one it was set up with (the room's, or the combat server's announce); its shop
            // the shop table, until the combat server sends this battle's own.
            CurrentMapID = TSingleton<CombatDataRemoteManager>.GetInstance().MapID;
            CurrentShopList = new List<ShopItemData>(TSingleton<BattleShopItemDataMgr>.GetInstance().GetList(false));
            _ListenCombat(level == 1);
            // Back in the hall (level 0) the player is in no combat server's battle: the next one announced is heard. Nor
            // does he watch one: a watch or a record's playback sets the observer mode again before its battle.
            InCombatSever.Value = level == 1;
            m_bObserverMode = m_bObserverMode && level == 1;
            return true;
        }

        private void ResetBattle()
        {
            m_BattleStarted.Value = false;
            m_BattleTeachStart.Value = false;
            m_AllLoaded.Value = false;
            m_BattleInitRate.Value = 0;
            WinTeam.Value = 0;
            m_BattleTime.ValueInt = 7200;
            BattleOpened = false;
            BServerStart = false;
            m_TeamActiveHero.Clear();
            m_TeamStatics.Clear();
            m_PlayerStatics.Clear();
            m_PlayerHeros.Clear();
            m_ActiveHeroArgs = null;
            // The heroes' battle bags (keyed by instance ids, which a new battle gives again).
            TSingleton<selneRo.Project.Assets.Scripts.GameLogic.PlayerBag.ConcreateBag.BattlePlayerBagManager>.GetInstance().Dispose();
            LevelEventManager.GetInstance().BattleGold = 0;
            selneRo.Project.Assets.Scripts.GameLogic.UILogic.BattleLogic.HeroScoreListener.ResetScores();
        }

        /// <summary>
        /// The item of this battle's shop with that id, or null.
        /// </summary>
        public ShopItemData findShopItem(int itemId)
        {
            return CurrentShopList.Find(data => data.ID == itemId);
        }

        public bool GetSpawnObject(int spawnPointID, ref GameObject spawnObject)
        {
            GameObject found = null;
            if (m_LevelController != null)
            {
                Transform t = m_LevelController.transform.Find("SpawnPoint" + spawnPointID);
                if (t != null)
                    found = t.gameObject;
            }
            if (found == null)
                found = GameObject.Find("SpawnPoint" + spawnPointID);
            if (found == null)
                return false;
            spawnObject = found;
            return true;
        }

        public void SetTeamActiveHeroID(int teamID, int instanceID)
        {
            m_TeamActiveHero[teamID] = instanceID;
        }

        public int GetTeamActiveHeroID(int teamID)
        {
            int id;
            return m_TeamActiveHero.TryGetValue(teamID, out id) ? id : 0;
        }

        public int GetMainHeroID()
        {
            return GetTeamActiveHeroID(m_PlayerTeamID);
        }

        /// <summary>
        /// The hero the local player owns, even while a summoned unit is the active one.
        /// </summary>
        public int GetMainHeroMasterID()
        {
            int id;
            if (m_PlayerHeros.TryGetValue(TSingleton<UserData>.GetInstance().charId, out id))
                return id;
            return GetMainHeroID();
        }

        /// <summary>
        /// Records the hero a player controls; the tags and statistics look players up by it.
        /// </summary>
        public void BindPlayerHero(int charId, int instanceID)
        {
            m_PlayerHeros[charId] = instanceID;
            if (!m_PlayerStatics.ContainsKey(charId))
            {
                m_PlayerStatics[charId] = new PlayerStatics();
                // The local player's gold is what the shop and the gold display show.
                if (charId == TSingleton<UserData>.GetInstance().charId)
                    m_PlayerStatics[charId].BattleMoney.AddListener((cur, last) => LevelEventManager.GetInstance().BattleGold = cur);
            }
        }

        /// <summary>
        /// A player's hero entered the battle: it is bound to the player; the local player's hero becomes its team's
        /// active hero. The battle's interface, made while the level loads (after its units spawn), hears it once the
        /// battle starts (ACTIVE_ACTOR_CHANGE, then AftActiveActorChanged for what binds to the parts built on the first,
        /// PvpPlayerCreated); a training's, whose interface comes with its level, at once.
        /// </summary>
        public void OnPlayerHeroSpawn(int charId, DynamicCharactor hero)
        {
            BindPlayerHero(charId, hero.InstanceID);
            if (charId != TSingleton<UserData>.GetInstance().charId)
                return;
            ActiveActorChangeArgs args = new ActiveActorChangeArgs();
            args.TeamID = hero.TeamID;
            args.ActorInstID = hero.InstanceID;
            args.LastInstID = GetTeamActiveHeroID(hero.TeamID);
            SetTeamActiveHeroID(hero.TeamID, hero.InstanceID);
            m_ActiveHeroArgs = args;
            _OnBattleStartedChanged(m_BattleStarted.Value || m_BattleTeachStart.Value, false);
        }

        private void _OnBattleStartedChanged(bool cur, bool last)
        {
            ActiveActorChangeArgs args = m_ActiveHeroArgs;
            DynamicCharactor hero = args == null ? null : DynamicCharactorMgr.GetInstance().FindCharactor(args.ActorInstID);
            if (!cur || hero == null)
                return;
            m_ActiveHeroArgs = null;
            TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.ACTIVE_ACTOR_CHANGE, hero, args);
            TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.AftActiveActorChanged, hero, args);
            TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.PvpPlayerCreated, hero, null);
        }

        public int GetPlayerHeroID(int charId)
        {
            int id;
            return m_PlayerHeros.TryGetValue(charId, out id) ? id : 0;
        }

        /// <summary>
        /// The even tags (Player1, Player3..) are my team's players in seat order, the odd ones the other team's, as the
        /// battle's end panel takes them for its two sides; a watcher's (no team of his own) are the first team's, as the
        /// battle's loading shows them.
        /// </summary>
        public int GetPlayerInstanceIDByTag(PlayerTag tag)
        {
            int index = (int)tag;
            CombatTeamInfo teamInfo;
            int mine = PlayerTeamID == 0 ? 1 : PlayerTeamID;
            int teamID = index % 2 == 0 ? mine : (mine == 1 ? 2 : 1);
            int seat = index / 2;
            if (!TSingleton<CombatDataRemoteManager>.GetInstance().GetTeamInfo(teamID, out teamInfo) || seat >= teamInfo.teamCharList.Count)
                return 0;
            return GetPlayerHeroID(teamInfo.teamCharList[seat].charId);
        }

        public PlayerStatics GetPlayerStatics(int charIdOrHeroID)
        {
            PlayerStatics statics;
            if (m_PlayerStatics.TryGetValue(charIdOrHeroID, out statics))
                return statics;
            foreach (KeyValuePair<int, int> kv in m_PlayerHeros)
            {
                if (kv.Value == charIdOrHeroID)
                    return m_PlayerStatics[kv.Key];
            }
            return null;
        }

        public bool GetTeamStatics(int teamID, out TeamStatics statics)
        {
            // A watcher's own team (his PlayerTeamID, 0) is the first team, as the end panel's sides.
            if (teamID == 0 && m_bObserverMode)
                teamID = 1;
            if (!m_TeamStatics.TryGetValue(teamID, out statics))
            {
                if (teamID <= 0)
                    return false;
                statics = new TeamStatics();
                statics.TeamCamp = (teamID % 2 == 1) ? CampType.Sentinel : CampType.Scourge;
                // Its towers left as the watcher's board counts a side's (ObTeamScoreDisplay: 6, 11 in a 5v5).
                statics.m_RemainTowers.Value = TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.PlayerNumber5v5 ? 11 : 6;
                m_TeamStatics[teamID] = statics;
            }
            return true;
        }

        public void UpdatePlayerLoadingProgress(int charId, int progress)
        {
            TSimpleNotifier<int> notifier;
            if (!m_AllPlayersLoadingProgress.TryGetValue(charId, out notifier))
            {
                notifier = new TSimpleNotifier<int>(progress);
                m_AllPlayersLoadingProgress[charId] = notifier;
            }
            notifier.Value = progress;
        }

        public bool GetGloableParam(string key, ref int value)
        {
            return _GetLuaParam(GLOBAL_PARAM_LUA, key, ref value);
        }

        public bool GetCombatGloableParam(string key, ref int value)
        {
            return _GetLuaParam(COMBAT_PARAM_LUA, key, ref value);
        }

        private bool _GetLuaParam(string file, string key, ref int value)
        {
            selneRoLuaMgr lua = cybeZo.UniluaManager.UniluaManager.GetInstance().GetStateFromPackage(file);
            if (lua == null || lua[key] == null)
                return false;
            value = System.Convert.ToInt32(lua[key]);
            return true;
        }

        /// <summary>
        /// Asks the combat server for the attributes of the player's hero; they arrive as
        /// ActorAttribute notices.
        /// </summary>
        public void SendAttribute()
        {
            _RequestAttribute(GetMainHeroMasterID());
        }

        /// <summary>
        /// The combat side, the level's link to the combat server through CombatStrategy: hearing
        /// the combat server while a level runs, and asking it for a hero's attributes.
        /// </summary>
        private void _ListenCombat(bool bListen)
        {
            TSingleton<CombatStrategy>.GetInstance().Listen(bListen);
        }

        private void _RequestAttribute(int heroID)
        {
            CombatStrategy.Send(CombatStrategy.CombatMsg.GetAttribute, CombatStrategy.Body(DynamicCharactorMgr.GetInstance().FindCharactor(heroID)));
        }

        public void Dispose()
        {
            ResetBattle();
            m_bObserverMode = false;
            videoRecordState = VideoRecordState.NONE;
            m_AllPlayersLoadingProgress.Clear();
            TSingleton<RemoteManager>.GetInstance().UnregisterHandler((int)CombatStrategy.CombatNotify.BattleInit, _OnBattleAnnounced);
        }
    }
}
