using System.Collections;
using UnityEngine;
using cybeZo;
using evvaRa.Charactor;
using selneRo.DataManager.HeroSkins;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Char;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.DataManager.CombatReporter;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;

namespace selneRo.Project.Assets.Scripts.GameLogic.GameStrategy
{
    /// <summary>
    /// The rules of a player-against-the-level battle, on the level's game controller while it
    /// runs; GetInstance is null outside such a battle.
    /// </summary>
    public class GameStrategyPVE : MonoBehaviour
    {
        private static GameStrategyPVE m_Instance = null;

        public static GameStrategyPVE GetInstance()
        {
            return m_Instance;
        }

        void Awake()
        {
            m_Instance = this;
        }

        /// <summary>
        /// The battle's units act each frame and move each fixed step while the level runs.
        /// </summary>
        void Update()
        {
            selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactorMgr.GetInstance().Update(Time.time, Time.deltaTime);
        }

        void FixedUpdate()
        {
            selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactorMgr.GetInstance().FixUpdate(Time.time, Time.deltaTime);
        }

        void OnDestroy()
        {
            TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.ACTOR_DEAD, _OnActorDead);
            if (m_Instance == this)
            {
                m_Instance = null;
            }
        }

        // The level's spawn points (SpawnPoint<id> under the game controller), each team's number added: the heroes'
        // spawn and respawn points, the towers', the bases' and the creep waves'.
        private const int HERO_POINT = 0;
        private const int HERO_RESPAWN_POINT = 2;
        private const int TOWER_POINT = 10;
        private const int BASE_POINT = 20;
        private const int CREEP_POINT = 30;
        private const int DEFAULT_HERO = 101;
        private const int ROBOT_HERO = 102;
        private const int TOWER_ROLE = 41001;
        private const int BASE_ROLE = 51001;
        private const int CREEP_ROLE = 31001;
        private const int CREEPS_PER_WAVE = 3;
        private const float WAVE_TIME = 30f;
        private const string ROBOT_AI = "Robot";

        /// <summary>
        /// The level is entered: each team's heroes (the player's and the robots'), towers and bases appear at the
        /// level's spawn points that the map holds, and the level is built; the battle starts once every player has
        /// loaded.
        /// </summary>
        void Start()
        {
            TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.ACTOR_DEAD, _OnActorDead);
            // The battle's report and result stand from its start: a battle ended by no base (a training's skip) ends
            // with them as they are.
            TSingleton<LevelInfoManager>.GetInstance().CurrentCombatReporterData = new CombatReporterData();
            TSingleton<LevelInfoManager>.GetInstance().PVECombatReport = new CombatEndArgs();
            for (int team = 1; team <= 2; ++team)
            {
                _SpawnHeroes(team);
                _Spawn(TOWER_ROLE, TOWER_POINT + team, team);
                _Spawn(BASE_ROLE, BASE_POINT + team, team);
            }
            TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.AllReady, this, null);
            StartCoroutine(_Run());
        }

        /// <summary>
        /// A unit of the map at its spawn point; none where the map has no such point.
        /// </summary>
        private static DynamicCharactor _Spawn(int role, int point, int team)
        {
            GameObject spawn = null;
            if (!TSingleton<LevelInfoManager>.GetInstance().GetSpawnObject(point, ref spawn))
                return null;
            return CharactorHelper.AddRole(role, point, point, team);
        }

        /// <summary>
        /// A team's players get their heroes: the local player the hero picked last (or the first hero), any other
        /// player a robot's hero played by the AI.
        /// </summary>
        private void _SpawnHeroes(int team)
        {
            CombatTeamInfo info;
            GameObject spawn = null;
            if (!TSingleton<CombatDataRemoteManager>.GetInstance().GetTeamInfo(team, out info)
                || !TSingleton<LevelInfoManager>.GetInstance().GetSpawnObject(HERO_POINT + team, ref spawn))
                return;
            LevelInfoManager level = TSingleton<LevelInfoManager>.GetInstance();
            for (int i = 0; i < info.teamCharList.Count; ++i)
            {
                int charId = info.teamCharList[i].charId;
                DynamicCharactor hero;
                int role = ROBOT_HERO;
                if (charId == TSingleton<UserData>.GetInstance().charId)
                {
                    role = TSingleton<UserData>.GetInstance().selectedheroList.Count > 0 ? TSingleton<UserData>.GetInstance().selectedheroList[0] : 0;
                    if (TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(role) == null)
                        role = DEFAULT_HERO;
                    hero = CharactorHelper.AddRole(role, HERO_RESPAWN_POINT + team, HERO_POINT + team, team);
                }
                else
                {
                    hero = CharactorHelper.AddRole(ROBOT_HERO, HERO_RESPAWN_POINT + team, HERO_POINT + team, HERO_POINT + team, team, ROBOT_AI);
                }
                if (hero == null)
                    continue;
                // The player's battle hero (its default skin), as the hero pick sets it in a battle the server starts.
                info.teamCharList[i].setHeroInfo(new CharHeroData(role, charId, 1, TSingleton<HeroSkinsDataManager>.GetInstance().GetHeroDefaultSkinID(role)));
                level.OnPlayerHeroSpawn(charId, hero);
                TeamStatics statics;
                if (level.GetTeamStatics(team, out statics))
                    statics.m_campLoc = hero.transform.position;
            }
        }

        /// <summary>
        /// The level is loaded at once (no other player loads); once everyone has, the battle runs: its clock counts
        /// the seconds and a creep wave leaves each base at the start and every WAVE_TIME.
        /// </summary>
        private IEnumerator _Run()
        {
            LevelInfoManager level = TSingleton<LevelInfoManager>.GetInstance();
            // The level is loaded a frame after the battle's own interface is (BattleViewManager.InitComponent).
            while (!TSingleton<CombatDataRemoteManager>.GetInstance().CombatUILoadComplete)
                yield return null;
            yield return null;
            level.m_BattleInitRate.Value = 100;
            while (!level.m_AllLoaded.Value)
                yield return null;
            level.BattleOpened = true;
            level.m_BattleStarted.Value = true;
            TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.BATTLE_START, this, null);
            float start = Time.time;
            float nextWave = start;
            while (level.m_BattleStarted.Value)
            {
                level.m_BattleTime.ValueInt = 7200 - (int)(Time.time - start);
                if (Time.time >= nextWave)
                {
                    nextWave += WAVE_TIME;
                    for (int team = 1; team <= 2; ++team)
                        for (int i = 0; i < CREEPS_PER_WAVE; ++i)
                            _Spawn(CREEP_ROLE, CREEP_POINT + team, team);
                }
                yield return null;
            }
        }

        /// <summary>
        /// A destroyed base ends the battle: the other team wins.
        /// </summary>
        private void _OnActorDead(object sender, System.EventArgs e)
        {
            DynamicCharactor actor = sender as DynamicCharactor;
            if (actor == null || actor.staticData == null || actor.staticData.RoleType != CharactorDataDefine.EACTORROLETYPE.EROLE_BASE
                || !TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.Value)
                return;
            _EndBattle(actor.TeamID == 1 ? 2 : 1, new CombatReporterData());
        }

        /// <summary>
        /// The battle is over: its report and winner are kept and the level hears the end (BATTLE_END with the
        /// winner), which opens the end panel.
        /// </summary>
        private void _EndBattle(int winTeam, CombatReporterData report)
        {
            TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.ACTOR_DEAD, _OnActorDead);
            LevelInfoManager level = TSingleton<LevelInfoManager>.GetInstance();
            CombatEndArgs args = new CombatEndArgs();
            args.WinTeam = winTeam;
            level.CurrentCombatReporterData = report;
            level.PVECombatReport = args;
            level.WinTeam.Value = winTeam;
            level.m_BattleStarted.Value = false;
            TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.BATTLE_END, this, args);
        }

        /// <summary>
        /// The player gives the battle up. The combat server is asked to end it; without a combat
        /// connection (offline) the battle ends here, lost by quitting.
        /// </summary>
        public void RequestQuitCombat()
        {
            if (CombatStrategy.Send(CombatStrategy.CombatMsg.QuitCombat, CombatStrategy.Body(null)))
            {
                return;
            }
            CombatReporterData report = new CombatReporterData();
            report.SetValue((int)CombatReportKeyDefine.CR_IS_QUIT, (int)BattleEndReason.QuitBattle);
            _EndBattle(TSingleton<LevelInfoManager>.GetInstance().EnmyTeamID, report);
        }
    }
}
