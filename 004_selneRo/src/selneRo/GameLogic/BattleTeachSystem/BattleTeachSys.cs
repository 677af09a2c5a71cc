using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using cybeZo;
using evvaRa.Charactor;
using galvaTra.Audio;
using selneRo.Generic.Assets.Scripts.RemoteScript.Struct.UserDataRev;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

namespace selneRo.GameLogic.BattleTeachSystem
{
    /// <summary>
    /// The battle tutorial: which tutorial runs, its step and rewards, and the helpers the
    /// tutorial kinds (base, normal, advance) build their scripted battle with: creating and
    /// placing heroes and soldiers, freezing them, teaching voices and returning to the hall.
    /// </summary>
    public class BattleTeachSys : TSingleton<BattleTeachSys>, System.IDisposable
    {
        public enum BattleTeachType
        {
            None = 0,
            battle_None = 1,
            BattleTeachTypeNewHand = 2,
            BaseCombat = 6,
            NormalCombat = 7,
            AdvanceCombat = 8,
            // The welcome panel's spellings of the same three trainings (base, normal, advance).
            OldPlayer = BaseCombat,
            Normal = NormalCombat,
            Advance = AdvanceCombat,
            // The end panel's spellings of the same three trainings.
            EteachOne = BaseCombat,
            EteachTwo = NormalCombat,
            EteachThree = AdvanceCombat,
            battle_TP = 12,
            battle_BackHome = 13,
            BattleTeachEnd = 14,
            BTT_OVER = 15,
            RaidTutorialState1_1_Entry = 16,
        }

        private const string PARAM_ALLY_HERO = "TEACH_ALLY_HERO_";
        private const string PARAM_ENEMY_HERO = "TEACH_ENEMY_HERO_";
        private const int MAX_TEACH_HEROES = 5;

        public TSimpleNotifier<BattleTeachType> CurBattleTeachState = new TSimpleNotifier<BattleTeachType>(BattleTeachType.None);
        public List<TeachRewardData> currStepArawdList = new List<TeachRewardData>();
        public int currentStep = 0;
        public int heroID = 0;

        protected int[] HeroPlayerIdArr = new int[0];
        protected int[] HeroEnemyIdArr = new int[0];
        protected DynamicCharactor m_TeachHero = null;
        protected List<DynamicCharactor> m_Soldiers = new List<DynamicCharactor>();
        protected List<DynamicCharactor> m_Heroes = new List<DynamicCharactor>();
        private Dictionary<int, Vector3> m_BornPos = new Dictionary<int, Vector3>();
        private Dictionary<int, int> m_Weapons = new Dictionary<int, int>();

        #region steps, overridden by each tutorial
        public virtual void Init()
        {
            currentStep = 0;
        }

        /// <summary>
        /// Reads the tutorial's allied and enemy heroes from the global parameters.
        /// </summary>
        public virtual void InitBattleInfo()
        {
            HeroPlayerIdArr = _ReadHeroes(PARAM_ALLY_HERO);
            HeroEnemyIdArr = _ReadHeroes(PARAM_ENEMY_HERO);
        }

        private static int[] _ReadHeroes(string key)
        {
            List<int> list = new List<int>();
            for (int i = 1; i <= MAX_TEACH_HEROES; ++i)
            {
                int id = 0;
                if (!TSingleton<LevelInfoManager>.GetInstance().GetGloableParam(key + i, ref id) || id <= 0)
                    break;
                list.Add(id);
            }
            return list.ToArray();
        }

        public virtual void Update()
        {
        }

        public virtual int GetCurrentStep()
        {
            return currentStep;
        }

        public virtual void SelectCurrentStep(int step)
        {
            currentStep = step;
        }

        public virtual void SetFinishStep()
        {
            currentStep++;
        }

        public virtual void SetFinishStep(int step)
        {
            currentStep = step + 1;
        }

        public virtual void AutoSetFinishStep()
        {
            SetFinishStep();
        }

        public virtual Vector3 GetSoliderPosition()
        {
            for (int i = 0; i < m_Soldiers.Count; ++i)
            {
                if (CharactorHelper.IsValid(m_Soldiers[i]) && m_Soldiers[i].Alive.Value)
                    return m_Soldiers[i].transform.position;
            }
            return Vector3.zero;
        }

        /// <summary>
        /// Leaves the tutorial battle after the delay and goes back to the hall.
        /// </summary>
        public virtual IEnumerator _ReturnHall(float time)
        {
            yield return new WaitForSeconds(time);
            CurBattleTeachState.Value = BattleTeachType.battle_BackHome;
            TSingleton<LevelInfoManager>.GetInstance().ChangeCurrentLevel(0, null);
        }

        /// <summary>
        /// After the delay, takes out every hero but the player's.
        /// </summary>
        public virtual IEnumerator _ClearUnusedHero(float time)
        {
            yield return new WaitForSeconds(time);
            for (int i = m_Heroes.Count - 1; i >= 0; --i)
            {
                if (m_Heroes[i] != m_TeachHero)
                {
                    DynamicCharactorMgr.GetInstance().RecycleCharactor(m_Heroes[i]);
                    m_Heroes.RemoveAt(i);
                }
            }
        }

        public virtual void Dispose()
        {
            currentStep = 0;
            m_TeachHero = null;
            m_Soldiers.Clear();
            m_Heroes.Clear();
            m_BornPos.Clear();
            m_Weapons.Clear();
            currStepArawdList.Clear();
        }
        #endregion

        #region heroes and soldiers
        /// <summary>
        /// Shows the tutorial's heroes again.
        /// </summary>
        public void ShowHero()
        {
            for (int i = 0; i < m_Heroes.Count; ++i)
            {
                if (CharactorHelper.IsValid(m_Heroes[i]))
                    m_Heroes[i].SetActorVisible(0);
            }
        }

        /// <summary>
        /// Hides the tutorial's heroes (while a cut scene plays).
        /// </summary>
        public void InvisiableHero()
        {
            for (int i = 0; i < m_Heroes.Count; ++i)
            {
                if (CharactorHelper.IsValid(m_Heroes[i]))
                    m_Heroes[i].SetActorVisible(m_Heroes[i].mVisibleMask.Value | 4);
            }
        }

        /// <summary>
        /// The player's tutorial hero becomes the team's active hero, as a player's hero does when it
        /// enters a battle (the level hears it, and the controls take it).
        /// </summary>
        public virtual void SetCharactor(DynamicCharactor actor)
        {
            m_TeachHero = actor;
            if (actor != null)
                TSingleton<LevelInfoManager>.GetInstance().OnPlayerHeroSpawn(TSingleton<UserData>.GetInstance().charId, actor);
        }

        public void SetHeroLevel(int level)
        {
            if (!CharactorHelper.IsValid(m_TeachHero))
                return;
            int cur = 0;
            m_TeachHero.DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_LEVEL, out cur);
            m_TeachHero.DynamicData.ModifyCurrentValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_LEVEL, level);
            if (level > cur)
                m_TeachHero.SkillPoint.Value = m_TeachHero.SkillPoint.Value + (level - cur);
        }

        public void SetNormalAttackState(bool bState)
        {
            if (CharactorHelper.IsValid(m_TeachHero))
                m_TeachHero.SetState((int)CharactorDataDefine.EACTORDATA.STATE_NORMAL_ATTACK, bState);
        }

        /// <summary>
        /// Frees (true) or freezes (false) a unit: a frozen unit neither moves nor acts.
        /// </summary>
        public void _SetCharactorState(DynamicCharactor actor, bool bState)
        {
            if (actor == null)
                return;
            actor.Enable = bState;
            actor.SetState((int)CharactorDataDefine.EACTORDATA.STATE_ACTIVATED, bState);
        }

        public void SetObjState(GameObject go, bool bState)
        {
            if (go != null)
                go.SetActive(bState);
        }

        /// <summary>
        /// Puts a marker at the player's hero, raised by the offset.
        /// </summary>
        public void SetPrefabPos(GameObject go, Vector3 offset)
        {
            if (go != null && CharactorHelper.IsValid(m_TeachHero))
                go.transform.position = m_TeachHero.transform.position + offset;
        }

        /// <summary>
        /// Stands a soldier beside the tower, offset by (dx, dz), facing the hero's start.
        /// </summary>
        public void SetSoldierState(DynamicCharactor actor, Vector3 towerPos, int dx, int dz, Vector3 heroInitPos)
        {
            if (!CharactorHelper.IsValid(actor))
                return;
            actor.transform.position = towerPos + new Vector3(dx, 0f, dz);
            actor.transform.LookAt(heroInitPos);
        }

        /// <summary>
        /// Puts a unit back where it was created.
        /// </summary>
        public void RestHeroPosition(DynamicCharactor actor)
        {
            Vector3 pos;
            if (CharactorHelper.IsValid(actor) && m_BornPos.TryGetValue(actor.InstanceID, out pos))
                actor.transform.position = pos;
        }

        /// <summary>
        /// True when the hero stands within the distance of the unit (a tower): the trainings' tower warnings (the base
        /// training's within 8 units of its enemy tower; the normal's MIN_ENEMY_TOWER_DIS).
        /// </summary>
        public bool ArriveTowerPos(int instanceID, int distance)
        {
            DynamicCharactor target = DynamicCharactorMgr.GetInstance().FindCharactor(instanceID);
            if (target == null || !CharactorHelper.IsValid(m_TeachHero))
                return false;
            return Vector3.Distance(m_TeachHero.transform.position, target.transform.position) <= distance;
        }

        public bool _CheckAllSoldierIsDead()
        {
            for (int i = 0; i < m_Soldiers.Count; ++i)
            {
                if (CharactorHelper.IsValid(m_Soldiers[i]) && m_Soldiers[i].Alive.Value)
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Creates a unit of the tutorial with the given life: a soldier, whose death the soldier steps
        /// wait for, or a hero (the base training's hidden enemy hero), kept with the tutorial's heroes.
        /// </summary>
        public DynamicCharactor _CreateCharactor(int roleID, int respawnPoint, int spawnPoint, int teamID, int blood)
        {
            DynamicCharactor actor = CharactorHelper.AddRole(roleID, respawnPoint, spawnPoint, teamID, 0);
            if (actor == null)
                return null;
            actor.DynamicData.ModifyCurrentValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_HP, blood);
            (actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLE_HERO ? m_Heroes : m_Soldiers).Add(actor);
            m_BornPos[actor.InstanceID] = actor.transform.position;
            return actor;
        }

        /// <summary>
        /// Creates a hero of the tutorial run by the named AI; the hero id given last is the one
        /// the tutorial records as its hero.
        /// </summary>
        public DynamicCharactor _CreateHero(int roleID, int spawnPoint, int respawnPoint, int teamID, string ai, int recordHeroID = 0)
        {
            DynamicCharactor actor = CharactorHelper.AddRole(roleID, respawnPoint, spawnPoint, spawnPoint, teamID, ai);
            if (actor == null)
                return null;
            if (recordHeroID > 0)
                heroID = recordHeroID;
            m_Heroes.Add(actor);
            m_BornPos[actor.InstanceID] = actor.transform.position;
            return actor;
        }

        /// <summary>
        /// Arms a hero: its weapon is kept and the skills of its kind loaded.
        /// </summary>
        public void _InitWeapon(DynamicCharactor actor, int weaponID)
        {
            if (actor == null)
                return;
            m_Weapons[actor.InstanceID] = weaponID;
            if (actor.staticData != null)
                TSingleton<SkillDataManager>.GetInstance().LoadSkillData(actor.staticData.RoleID);
        }

        public void _PlayTeachAudio(int audioID)
        {
            if (audioID > 0)
                TSingleton<AudioController>.GetInstance().PlayAudio(audioID);
        }
        #endregion
    }
}
