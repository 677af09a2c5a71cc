using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using cybeZo;
using cybeZo.Generic.DataComponet;
using galvaTra.FX;
using galvaTra.MemCache.GameObjectCachePool;
using evvaRa.Charactor;
using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat;
using selneRo.Project.Assets.Scripts.AIObject;
using selneRo.Project.Assets.Scripts.DataManager.Actor;

namespace selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor
{
    /// <summary>
    /// A unit of the battle (hero, soldier, tower, monster, eye): life, team, target, states, skills
    /// and attributes, starting from its data. Each frame its controllers (the attack state machine,
    /// the AI) and skill cooldowns run; hits lower its life, and it raises the level events for its
    /// spawn, hits, death and revival.
    /// </summary>
    public class DynamicCharactor : galvaTra.Charactor.Charactor
    {
        /// <summary>
        /// The static data of a unit with the attribute ids its dynamic data is keyed by.
        /// </summary>
        public class DynamicCharactorData : evvaRa.Charactor.ConcreteCharactor.DynamicCharactor.DynamicCharactorData
        {
            public DynamicCharactorData(int iRoleID) : base(iRoleID) { }
        }

        /// <summary>
        /// A unit's figures at one level (life, attack, revive time…) from the level table.
        /// </summary>
        public class DynamicCharactorCombatData : evvaRa.Charactor.ConcreteCharactor.DynamicCharactor.DynamicCharactorCombatData
        {
            public DynamicCharactorCombatData(System.Xml.XmlNode node) : base(node) { }
        }

        /// <summary>
        /// A special effect the server granted the unit, such as a boss skill panel.
        /// </summary>
        public class BattleEffect
        {
            public int CreateID;
            public bool Used;
            private UnityAction<int> m_OnChange;

            public void AddChangeListener(UnityAction<int> fun) { m_OnChange += fun; }
            public void RemoveChangeListener(UnityAction<int> fun) { m_OnChange -= fun; }

            /// <summary>
            /// A new grant of the effect: it reads unused again and listeners hear the new id.
            /// </summary>
            public void Change(int createID)
            {
                CreateID = createID;
                Used = false;
                if (m_OnChange != null)
                    m_OnChange(createID);
            }
        }

        public const int DYNAMIC_CHARACTOR_STATE_GAN_RAO_MASK = (int)CharactorDataDefine.EACTORDATA.STATE_END + 3;
        public const int DYNAMIC_CHARACTOR_STATE_CONFUSE_MASK = (int)CharactorDataDefine.EACTORDATA.STATE_END + 4;
        public const int DYNAMIC_CHARACTOR_STATE_STUN_MASK = (int)CharactorDataDefine.EACTORDATA.STATE_END + 5;

        public int TeamID;
        public int OwnerID;
        public int ClusterID;
        public bool CVisible = true;
        public bool DeadExpose = false;
        public bool IsReliving = false;
        public float colliderRaidus = 0.5f;
        public GameObject MiniMapGo = null;
        public Transform Skilltransform = null;
        public DynamicCharactor CurrentTransmits = null;
        public evvaRa.Charactor.ConcreteCharactor.DynamicCharactor.DynamicCharactorCombatData CombateData = null;
        public DecorateDataGroup DynamicData = new DecorateDataGroup();
        public DynamicCharactorEffectData BEffectData;
        public Dictionary<int, int> actorAttributeInfo = new Dictionary<int, int>();
        public List<ActorAttributeInfo> attributeInfoList = new List<ActorAttributeInfo>();

        public TSimpleNotifier<bool> Alive = new TSimpleNotifier<bool>(true);
        public TSimpleNotifier<bool> DissappearFlag = new TSimpleNotifier<bool>(false);
        public TSimpleNotifier<bool> mEnableRenderer = new TSimpleNotifier<bool>(true);
        public TSimpleNotifier<int> mVisibleMask = new TSimpleNotifier<int>(0);
        public TSimpleNotifier<int> ExposeTime = new TSimpleNotifier<int>(-1);
        public TSimpleNotifier<int> ReliveCD = new TSimpleNotifier<int>(0);
        public TSimpleNotifier<int> SkillPoint = new TSimpleNotifier<int>(0);
        public TSimpleNotifier<int> ShielD = new TSimpleNotifier<int>(0);
        public SimpleNotifier LockedCount = new SimpleNotifier(0);
        public TSimpleNotifier<DynamicCharactor> m_CurrentEnemy = new TSimpleNotifier<DynamicCharactor>(null);

        private List<HeroSkillModel> m_SkillModels = new List<HeroSkillModel>();
        private Dictionary<int, TSimpleNotifier<bool>> m_States = new Dictionary<int, TSimpleNotifier<bool>>();
        private Dictionary<int, UnityAction<int>> m_SkillBarListeners = new Dictionary<int, UnityAction<int>>();
        private List<object> m_Controllers = new List<object>();
        private Vector3 m_LogicPosition = Vector3.zero;
        private float m_ReliveTimer = 0f;
        internal Vector3 m_RespawnPos = Vector3.zero;

        /// <summary>
        /// The unit states a new unit starts with: it may move, attack, use skills and the battle shop, and be targeted.
        /// </summary>
        private static readonly CharactorDataDefine.EACTORDATA[] s_InitStates = {
            CharactorDataDefine.EACTORDATA.STATE_MOVE, CharactorDataDefine.EACTORDATA.STATE_NORMAL_ATTACK,
            CharactorDataDefine.EACTORDATA.STATE_SKILL, CharactorDataDefine.EACTORDATA.STATE_SHOP, CharactorDataDefine.EACTORDATA.STATE_CAN_CHANGE_TARGET,
            CharactorDataDefine.EACTORDATA.STATE_CAN_BE_TARGETED, CharactorDataDefine.EACTORDATA.STATE_CAN_JOYSTICK };

        public DynamicCharactor(DynamicCharactorData data, GameObject go, int instanceID, int teamID, int ownerID)
            : base(data, go)
        {
            InstanceID = instanceID;
            TeamID = teamID;
            OwnerID = ownerID;
            // Where the player aims a skill (its point and direction): a mark of its own on the unit.
            if (go != null)
            {
                Skilltransform = new GameObject("Skilltransform").transform;
                Skilltransform.parent = go.transform;
                Skilltransform.position = go.transform.position;
            }
            BEffectData = new DynamicCharactorEffectData(this);
            _InitFromData();
            // Its figures at its level (CombateData) are its level's row, and follow the level as it changes; it starts
            // with its row's skill points (the first skill a hero learns), as each level it rises to gives its own.
            int level;
            if (DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_LEVEL, out level))
            {
                _OnLevelChange(level, 0);
                SkillPoint.Value = CombateData != null ? CombateData.SkillPoint : 0;
            }
            DynamicData.AddDataChangeListener((int)CharactorDataDefine.EACTORDATA.HERO_CURR_LEVEL, _OnLevelChange);
        }

        private void _OnLevelChange(int level, int last)
        {
            DynamicCharactorCombatData row;
            TSingleton<ActorLevelDataManager>.GetInstance().GetDataByWeaponID(this, level, out row);
            CombateData = row;
        }

        /// <summary>
        /// The figures of its data (life, attack, speed…) and its battle money become the unit's
        /// dynamic data, its states are set free, and a hero gets its skills in their slots at level 1.
        /// </summary>
        private void _InitFromData()
        {
            if (staticData == null)
                return;
            foreach (ProperitesData p in staticData.ProperitesList)
                DynamicData.AddData((int)p.Type, RangedDecoratedData.AutoCreate(p.Value, int.MinValue, int.MaxValue, null));
            // Its battle money (PKCOIN), which a kill brings and a buy spends, starts at none.
            DynamicData.AddData((int)CharactorDataDefine.EACTORDATA.HERO_CURR_BATTLE_MONEY, RangedDecoratedData.AutoCreate(0, int.MinValue, int.MaxValue, null));
            for (int i = 0; i < s_InitStates.Length; ++i)
                SetState((int)s_InitStates[i], true);
            List<HeroSkillModel> skills = new List<HeroSkillModel>();
            for (int i = 0; i < staticData.ExtraDataCount; ++i)
                skills.Add(new HeroSkillModel(i, staticData.GetExtraDataByIndex(i), 1));
            SetSkillModels(skills);
        }

        public new DynamicCharactorData staticData
        {
            get { return m_staticData as DynamicCharactorData; }
        }

        public DynamicCharactor CurrentEnemy
        {
            get { return m_CurrentEnemy.Value; }
        }

        public int VisibleMask
        {
            get { return mVisibleMask.Value; }
        }

        /// <summary>
        /// The unit's animation controller (plays clips and raises their key events).
        /// </summary>
        public galvaTra.GameObjectController.AnimationController.BasicAnimationController animation
        {
            get { return gameObject != null ? gameObject.GetComponentInChildren<galvaTra.GameObjectController.AnimationController.BasicAnimationController>() : null; }
        }

        public float Life
        {
            get { int v; DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_HP, out v); return v; }
        }

        public float MaxLife
        {
            get { int v; DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_HP_LIMIT, out v); return v; }
        }

        public void SetSkillModels(List<HeroSkillModel> models)
        {
            m_SkillModels = models;
        }

        public HeroSkillModel GetSkillModelByIndex(int index)
        {
            if (index < 0 || index >= m_SkillModels.Count)
                return null;
            return m_SkillModels[index];
        }

        public HeroSkillModel GetSkillModelBySkillID(int skillID)
        {
            for (int i = 0; i < m_SkillModels.Count; ++i)
            {
                if (m_SkillModels[i] != null && m_SkillModels[i].ID == skillID)
                    return m_SkillModels[i];
            }
            return null;
        }

        /// <summary>
        /// The listener hears the new skill id when the skill in that slot changes.
        /// </summary>
        public void AddSkillBarListener(int index, UnityAction<int> fun)
        {
            UnityAction<int> cur;
            m_SkillBarListeners.TryGetValue(index, out cur);
            m_SkillBarListeners[index] = cur + fun;
        }

        public void SetSkillAtIndex(int index, HeroSkillModel model)
        {
            while (m_SkillModels.Count <= index)
                m_SkillModels.Add(null);
            m_SkillModels[index] = model;
            UnityAction<int> fun;
            if (m_SkillBarListeners.TryGetValue(index, out fun) && fun != null)
                fun(model != null ? model.ID : 0);
        }

        private TSimpleNotifier<bool> _State(int state)
        {
            TSimpleNotifier<bool> n;
            if (!m_States.TryGetValue(state, out n))
            {
                n = new TSimpleNotifier<bool>(false);
                m_States.Add(state, n);
            }
            return n;
        }

        public void SetState(int state, bool value)
        {
            _State(state).Value = value;
        }

        /// <summary>
        /// A state-machine parameter (FSMParameter) is kept among the states under its number.
        /// </summary>
        public void SetState(uint state, bool value)
        {
            SetState((int)state, value);
        }

        /// <summary>
        /// Returns whether the state is known, and its value in bValue.
        /// </summary>
        public bool GetState(int state, ref bool bValue)
        {
            TSimpleNotifier<bool> n;
            if (!m_States.TryGetValue(state, out n))
                return false;
            bValue = n.Value;
            return true;
        }

        public bool GetState(object state, out bool bValue)
        {
            bValue = false;
            return GetState(Convert.ToInt32(state), ref bValue);
        }

        public void AddStateChangeListener(int state, UnityAction<bool, bool> fun)
        {
            _State(state).AddListener(fun);
        }

        public void RemoveStateChangeListener(int state, UnityAction<bool, bool> fun)
        {
            _State(state).RemoveListener(fun);
        }

        public void AddTargetChangeListener(UnityAction<DynamicCharactor, DynamicCharactor> fun)
        {
            m_CurrentEnemy.AddListener(fun);
        }

        public void RemovetargetChangeListener(UnityAction<DynamicCharactor, DynamicCharactor> fun)
        {
            m_CurrentEnemy.RemoveListener(fun);
        }

        /// <summary>
        /// Sets the unit's target. With bNotify the level hears of the new target; with bLock the
        /// choice is the player's own and counts on the target's lock count. The tutorial's own
        /// units name only the target (and bNotify when it must be heard): both default to off.
        /// Returns whether the target changed.
        /// </summary>
        public bool ChangeCurrentEnemy(DynamicCharactor enemy, bool bNotify = false, bool bLock = false)
        {
            DynamicCharactor last = m_CurrentEnemy.Value;
            if (last == enemy)
                return false;
            if (bLock && last != null)
                last.LockedCount.ValueInt = Mathf.Max(0, last.LockedCount.ValueInt - 1);
            m_CurrentEnemy.Value = enemy;
            if (bLock && enemy != null)
                enemy.LockedCount.ValueInt = enemy.LockedCount.ValueInt + 1;
            if (bNotify)
                TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.EVENT_ACTOR_NEWCURRENTTARGET, this, null);
            return true;
        }

        public void SetActorVisible(int mask)
        {
            mVisibleMask.Value = mask;
            mEnableRenderer.Value = mask == 0 || TeamID == TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().PlayerTeamID;
        }

        /// <summary>
        /// Shield points are kept apart from life; with bAll the shields of every kind count.
        /// </summary>
        public int GetSheildValue(bool bAll)
        {
            int v = ShielD.Value;
            return (bAll || v > 0) ? v : 0;
        }

        public void SetLogicPosition(Vector3 pos)
        {
            m_LogicPosition = pos;
        }

        public void GetLogicPosition(out Vector3 pos)
        {
            pos = m_LogicPosition;
        }

        public Transform findUserTransform(string name)
        {
            if (transform == null || string.IsNullOrEmpty(name))
                return null;
            return _FindDeep(transform, name);
        }

        private static Transform _FindDeep(Transform parent, string name)
        {
            if (parent.name == name)
                return parent;
            for (int i = 0; i < parent.childCount; ++i)
            {
                Transform t = _FindDeep(parent.GetChild(i), name);
                if (t != null)
                    return t;
            }
            return null;
        }

        /// <summary>
        /// Effects bound to the unit are placed under its transform.
        /// </summary>
        public FXParam.OnAttachToParent GetAttachSfxHandler()
        {
            return delegate(GameObject sfx)
            {
                if (sfx != null && transform != null)
                    sfx.transform.parent = transform;
            };
        }

        public void AddController(object controller)
        {
            m_Controllers.Add(controller);
        }

        public T GetController<T>() where T : class
        {
            for (int i = 0; i < m_Controllers.Count; ++i)
            {
                T c = m_Controllers[i] as T;
                if (c != null)
                    return c;
            }
            return null;
        }

        /// <summary>
        /// The server reported the unit dead: it stays dead for reliveSeconds, then revives.
        /// </summary>
        public void OnDead(DeadEventArgs args, int reliveSeconds)
        {
            Alive.Value = false;
            m_ReliveTimer = reliveSeconds;
            ReliveCD.Value = reliveSeconds;
            ChangeCurrentEnemy(null, false, false);
            TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.ACTOR_DEAD, this, args);
        }

        /// <summary>
        /// A hit on the unit: its life drops by the damage, the level hears the hit (DAMAGE and
        /// LEVEL_ACTOR_UNDER_ATTACK with the attacker as sender), and at no life left the unit dies.
        /// </summary>
        public void OnDamage(DynamicCharactor attacker, int damage, EDamageSourceType source)
        {
            if (!Alive.Value || damage <= 0)
                return;
            int life = Mathf.Max(0, (int)Life - damage);
            DynamicData.ModifyCurrentValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_HP, life);
            DamageInfo info = new DamageInfo();
            info.iAttackID = attacker != null ? attacker.InstanceID : 0;
            info.iDefencerID = InstanceID;
            info.iDamage = damage;
            info.eAttackerType = _ActorType(attacker);
            info.eDefencerType = _ActorType(this);
            info.eSourceType = source;
            TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.DAMAGE, attacker, info);
            TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.LEVEL_ACTOR_UNDER_ATTACK, attacker, info);
            if (life <= 0)
                _Die(attacker);
        }

        private static EActorType _ActorType(DynamicCharactor actor)
        {
            return actor != null && actor.staticData != null && actor.staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLE_HERO
                ? EActorType.ACTORTYPE_HERO : default(EActorType);
        }

        /// <summary>
        /// Life ran out: the death goes the way the combat server's death notice goes (kills,
        /// scores, ACTOR_DEAD). A hero revives after its death time; other units leave the battle.
        /// </summary>
        private void _Die(DynamicCharactor killer)
        {
            int relive = 0;
            bool hero = staticData != null && staticData.RoleType == CharactorDataDefine.EACTORROLETYPE.EROLE_HERO;
            if (hero)
                DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_DEATH_TIME, out relive);
            LitJson.JsonData body = CombatStrategy.Body(this);
            body["attacker"] = killer != null ? killer.InstanceID : 0;
            body["team"] = killer != null ? killer.TeamID : 0;
            body["relive"] = hero ? Mathf.Max(1, relive) : 0;
            TSingleton<CombatStrategy>.GetInstance().Handle(CombatStrategy.CombatNotify.ActorDead, body);
            // The killer earns the dead unit's bounty and experience (DeadMoney, DeadExp of its level row), told as the
            // combat server's data notices. At its own level row's EXP (where the HUD's experience bars end the level)
            // the killer rises a level, told the same way, and gets the new level row's skill points.
            int level, exp;
            DynamicCharactorCombatData row, next;
            if (killer != null && DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_LEVEL, out level)
                && TSingleton<ActorLevelDataManager>.GetInstance().GetDataByWeaponID(this, level, out row))
            {
                if (row.DeadMoney > 0)
                    AddData(killer, CharactorDataDefine.EACTORDATA.HERO_CURR_BATTLE_MONEY, row.DeadMoney);
                exp = row.DeadExp > 0 ? AddData(killer, CharactorDataDefine.EACTORDATA.HERO_CURR_EXP, row.DeadExp) : 0;
                while (killer.CombateData != null && killer.CombateData.EXP > 0 && exp >= killer.CombateData.EXP
                    && killer.DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_LEVEL, out level)
                    && TSingleton<ActorLevelDataManager>.GetInstance().GetDataByWeaponID(killer, level + 1, out next))
                {
                    AddData(killer, CharactorDataDefine.EACTORDATA.HERO_CURR_LEVEL, 1);
                    killer.SkillPoint.Value = killer.SkillPoint.Value + next.SkillPoint;
                }
            }
            if (!hero)
            {
                OnRemoveFromScene(null);
                DynamicCharactorMgr.GetInstance().RemoveCharactor(this);
            }
        }

        /// <summary>
        /// Adds to one of the unit's data as the combat server's data notice sets it; returns the new value.
        /// </summary>
        public static int AddData(DynamicCharactor actor, CharactorDataDefine.EACTORDATA key, int add)
        {
            int value;
            actor.DynamicData.GetValue((int)key, out value);
            LitJson.JsonData notice = CombatStrategy.Body(actor);
            notice["key"] = (int)key;
            notice["value"] = value + add;
            TSingleton<CombatStrategy>.GetInstance().Handle(CombatStrategy.CombatNotify.ActorData, notice);
            return value + add;
        }

        /// <summary>
        /// The unit comes back at its respawn point with full life.
        /// </summary>
        public void OnRelive()
        {
            int max;
            if (DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_HP_LIMIT, out max))
                DynamicData.ModifyCurrentValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_HP, max);
            if (transform != null)
                transform.position = m_RespawnPos;
            SetLogicPosition(m_RespawnPos);
            IsReliving = false;
            m_ReliveTimer = 0f;
            ReliveCD.Value = 0;
            Alive.Value = true;
            TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.ACTOR_RESPAWN, this, null);
        }

        public override void Update(float fTime, float fElapseTime)
        {
            base.Update(fTime, fElapseTime);
            for (int i = 0; i < m_Controllers.Count; ++i)
            {
                if (m_Controllers[i] is cybeZo.IController<DynamicCharactor>)
                    ((cybeZo.IController<DynamicCharactor>)m_Controllers[i]).Update(fElapseTime);
                else if (m_Controllers[i] is ActorAI)
                    ((ActorAI)m_Controllers[i]).Update(fElapseTime);
            }
            for (int i = 0; i < m_SkillModels.Count; ++i)
            {
                if (m_SkillModels[i] != null)
                    m_SkillModels[i].Update(fElapseTime);
            }
            TSingleton<selneRo.Generic.Assets.Scripts.GameLogic.Buff.Action.CharactorBuffActionMgr>.GetInstance().Update(InstanceID, fElapseTime);
            if (!Alive.Value && m_ReliveTimer > 0f)
            {
                m_ReliveTimer -= fElapseTime;
                ReliveCD.Value = Mathf.Max(0, Mathf.CeilToInt(m_ReliveTimer));
                if (m_ReliveTimer <= 0f)
                    OnRelive();
            }
            if (ExposeTime.Value > 0)
                ExposeTime.Value = Mathf.Max(0, ExposeTime.Value - Mathf.CeilToInt(fElapseTime * 1000));
            BEffectData.Update(fElapseTime);
        }

        public override void FixUpdate(float fTime, float fElapseTime)
        {
            UpdateMove(fElapseTime);
            if (transform != null)
                SetLogicPosition(transform.position);
        }

        public override bool OnAddToSecne(object[] paramters)
        {
            Enable = true;
            Alive.Value = true;
            if (gameObject != null)
                gameObject.SetActive(true);
            TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.SPAWN_ACTOR, this, null);
            return true;
        }

        public override void OnRemoveFromScene(object[] paramters)
        {
            Enable = false;
            SetVelocity(Vector3.zero);
            _DetachControl();
            TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.LEVEL_DESTORY_ACTOR, this, null);
        }

        /// <summary>
        /// A unit out of the battle hears no more actions.
        /// </summary>
        private void _DetachControl()
        {
            selneRo.Project.Assets.Scripts.LevelScript.Actor.ActionFSM.AttackTargetFSM.CAttackTargetFSM fsm
                = GetController<selneRo.Project.Assets.Scripts.LevelScript.Actor.ActionFSM.AttackTargetFSM.CAttackTargetFSM>();
            if (fsm != null)
                fsm.Context = null;
            galvaTra.GameObjectController.EventController.GenericAnimationKeyEventController keys
                = GetController<galvaTra.GameObjectController.EventController.GenericAnimationKeyEventController>();
            if (keys != null)
                keys.Context = null;
        }

        public override void Dispose(bool bShouldRecycle)
        {
            _DetachControl();
            base.Dispose(bShouldRecycle);
        }

        public override int CompareTo(object obj)
        {
            DynamicCharactor other = obj as DynamicCharactor;
            return other == null ? 1 : InstanceID.CompareTo(other.InstanceID);
        }

        public override void Reset()
        {
            m_CurrentEnemy.Value = null;
            m_States.Clear();
            m_SkillBarListeners.Clear();
            actorAttributeInfo.Clear();
            attributeInfoList.Clear();
            ReliveCD.Value = 0;
            IsReliving = false;
            DynamicData.Clear();
        }
    }
}
