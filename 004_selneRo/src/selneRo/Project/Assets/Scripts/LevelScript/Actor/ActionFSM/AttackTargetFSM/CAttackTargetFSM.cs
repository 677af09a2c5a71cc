using System;
using UnityEngine;
using cybeZo;
using cybeZo.TFSM;
using evvaRa.Charactor;
using evvaRa.Skill;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteController.FSMController;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy.Combat;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;

namespace selneRo.Project.Assets.Scripts.LevelScript.Actor.ActionFSM.AttackTargetFSM
{
    /// <summary>
    /// The attack-target machine of a unit. It hears the actions asked of its unit (the
    /// ChangeActionArgs events, the player's joystick, the attack button's target choice) and runs
    /// them as the states of EAttackActState: standing or moving by velocity, going for the
    /// target, the normal attack swing that hits it, a skill being cast. NormalAttackState is the
    /// unit state (a DynamicCharactor state key) that is true while the unit may use its normal
    /// attack.
    /// </summary>
    public class CAttackTargetFSM : TCharactorFSMController<DynamicCharactor>
    {
        public const int NormalAttackState = (int)CharactorDataDefine.EACTORDATA.STATE_NORMAL_ATTACK;

        /// <summary>Part of a swing after which its hit lands, when the attack skill names no hit time.</summary>
        private const float SWING_HIT_RATE = 0.3f;
        private const float DEFAULT_MOVE_SPEED = 3f;
        private const float SKILL_MIN_TIME = 0.2f;

        private Vector3 m_MoveDir = Vector3.zero;
        private Vector3 m_MovePoint = Vector3.zero;
        private bool m_bMoveToPoint = false;
        private bool m_bAttack = false;
        private float m_AttackCD = 0f;
        private float m_SkillTime = 0f;
        private int m_SkillID = 0;

        public CAttackTargetFSM()
        {
            AddState((int)EAttackActState.eAAS_IDLE, new IdleState(this));
            AddState((int)EAttackActState.eAAS_ATTACK, new ChaseState(this));
            AddState((int)EAttackActState.eAAS_COMMON, new SwingState(this));
            AddState((int)EAttackActState.eAAS_SKILL, new SkillState(this));
            Enable = true;
        }

        /// <summary>
        /// True while the unit goes for its target or swings at it.
        /// </summary>
        public bool Attacking
        {
            get { return m_bAttack; }
        }

        protected override void _OnSetContext(DynamicCharactor context)
        {
            base._OnSetContext(context);
            if (context == null)
                return;
            LevelEventManager events = TSingleton<LevelEventManager>.GetInstance();
            events.AddEventListener(LevelEventDefine.ON_ACTOR_ACTIONCHANGE, _OnActionChange);
            events.AddEventListener(LevelEventDefine.ACTION_BEGIN, _OnActionChange);
            events.AddEventListener(LevelEventDefine.SELECT_TARGET, _OnSelectTarget);
            events.AddEventListener(LevelEventDefine.EVENT_ACTOR_TRYAUTOADDTARGET, _OnSelectTarget);
            events.AddEventListener(LevelEventDefine.EVENT_JOYSTICKMOVESTART, _OnJoystickMove);
            events.AddEventListener(LevelEventDefine.EVENT_JOYSTICKMOVEEND, _OnJoystickMoveEnd);
            events.AddEventListener(LevelEventDefine.EVENT_SHOW_SKILLEFFECT, _OnSkillEffect);
            _ChangeState((int)EAttackActState.eAAS_IDLE, true, false);
        }

        protected override void _OnRemoveContext(DynamicCharactor context)
        {
            LevelEventManager events = TSingleton<LevelEventManager>.GetInstance();
            events.RemoveEventListener(LevelEventDefine.ON_ACTOR_ACTIONCHANGE, _OnActionChange);
            events.RemoveEventListener(LevelEventDefine.ACTION_BEGIN, _OnActionChange);
            events.RemoveEventListener(LevelEventDefine.SELECT_TARGET, _OnSelectTarget);
            events.RemoveEventListener(LevelEventDefine.EVENT_ACTOR_TRYAUTOADDTARGET, _OnSelectTarget);
            events.RemoveEventListener(LevelEventDefine.EVENT_JOYSTICKMOVESTART, _OnJoystickMove);
            events.RemoveEventListener(LevelEventDefine.EVENT_JOYSTICKMOVEEND, _OnJoystickMoveEnd);
            events.RemoveEventListener(LevelEventDefine.EVENT_SHOW_SKILLEFFECT, _OnSkillEffect);
            base._OnRemoveContext(context);
        }

        /// <summary>
        /// A dead unit stands still and forgets what it was doing; a living one runs its state.
        /// </summary>
        public override int Update(float fElpaseTime)
        {
            DynamicCharactor actor = Context;
            if (!Enable || actor == null)
                return 0;
            m_AttackCD -= fElpaseTime;
            if (!actor.Alive.Value)
            {
                _Stop();
                m_bAttack = false;
                if (CurrentState != (int)EAttackActState.eAAS_IDLE)
                    _ChangeState((int)EAttackActState.eAAS_IDLE, true, false);
                return 0;
            }
            return base.Update(fElpaseTime);
        }

        /// <summary>
        /// The unit casts a skill: it stops and stays in the skill state for the skill's channel
        /// time (a channel is raised as START_SKILL_CHANNEL; the cast's end as
        /// USING_SKILL_SUCCESS_END). False while another cast is not over.
        /// </summary>
        public bool CastSkill(HeroSkillModel model)
        {
            if (CurrentState == (int)EAttackActState.eAAS_SKILL && !CheckForceInterrupt())
                return false;
            if (!_ChangeState((int)EAttackActState.eAAS_SKILL, true, true))
                return false;
            m_SkillID = model.ID;
            m_SkillTime = Mathf.Max(SKILL_MIN_TIME, model.ChannelTime);
            _PlayMotion(model.ID);
            if (model.ChannelTime > 0f && model.LevelModel != null)
            {
                ChannelSkillParam channel = TEventArgs<ChannelSkillParam>.AutoCreate();
                channel.SkillChannelType = (int)model.LevelModel.ChantType;
                channel.SkillIndex = model.index;
                TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.START_SKILL_CHANNEL, Context, channel);
            }
            return true;
        }

        private void _OnActionChange(object sender, EventArgs e)
        {
            ChangeActionArgs args = e as ChangeActionArgs;
            if (sender != Context || args == null || Context == null || TSingleton<CombatStrategy>.GetInstance().SendAction(Context, args))
                return;
            m_MoveDir = Vector3.zero;
            m_bMoveToPoint = false;
            switch (args.actionStatus)
            {
                case (int)ACTION_STATUS.ATTACK:
                    m_bAttack = true;
                    if (CurrentState == (int)EAttackActState.eAAS_IDLE)
                        _ChangeState((int)EAttackActState.eAAS_ATTACK, false, false);
                    return;
                case (int)ACTION_STATUS.DISAPPEAR:
                    m_bAttack = false;
                    Context.OnRemoveFromScene(null);
                    DynamicCharactorMgr.GetInstance().RemoveCharactor(Context);
                    return;
            }
            // Standing or moving: a point given (a tap on the ground) is walked to.
            m_bAttack = false;
            if (args.vDesPos != Vector3.zero)
            {
                m_MovePoint = args.vDesPos;
                m_bMoveToPoint = true;
            }
            _ChangeState((int)EAttackActState.eAAS_IDLE, false, false);
        }

        /// <summary>
        /// The attack button's choice: the unit named, else (with no valid target left) the nearest
        /// enemy in sight. A target change raised as this event carries no arguments.
        /// </summary>
        private void _OnSelectTarget(object sender, EventArgs e)
        {
            CharactorTargetArg args = e as CharactorTargetArg;
            DynamicCharactor actor = Context;
            if (sender != actor || args == null || actor == null)
                return;
            DynamicCharactor target = args.TargetInstanceID != 0 ? DynamicCharactorMgr.GetInstance().FindCharactor(args.TargetInstanceID) : null;
            if (target == null)
            {
                if (SelectTargetHelper.CheckCanSetTargetToHero(actor, actor.CurrentEnemy))
                    return;
                target = CharactorHelper.FindNearestEnemy(actor, actor.staticData != null ? actor.staticData.SightRange : 0f);
            }
            if (target != null)
                SelectTargetHelper.ChangeTarget(actor, target);
        }

        private bool _IsPlayerHero()
        {
            return Context != null && TSingleton<LevelInfoManager>.GetInstance().GetMainHeroID() == Context.InstanceID;
        }

        /// <summary>
        /// The move stick (0) moves the player's hero towards its angle (world yaw in degrees) and
        /// breaks off its attack.
        /// </summary>
        private void _OnJoystickMove(object sender, EventArgs e)
        {
            JoystickMoveArgs args = e as JoystickMoveArgs;
            if (args == null || args.joystickNum != 0 || !_IsPlayerHero() || TSingleton<CombatStrategy>.GetInstance().SendAction(Context, args))
                return;
            float rad = args.angle * Mathf.Deg2Rad;
            m_MoveDir = new Vector3(Mathf.Sin(rad), 0f, Mathf.Cos(rad));
            m_bMoveToPoint = false;
            m_bAttack = false;
            _ChangeState((int)EAttackActState.eAAS_IDLE, false, false);
        }

        private void _OnJoystickMoveEnd(object sender, EventArgs e)
        {
            JoystickMoveArgs args = e as JoystickMoveArgs;
            if (args == null || args.joystickNum != 0 || !_IsPlayerHero() || TSingleton<CombatStrategy>.GetInstance().SendAction(Context, args, false))
                return;
            m_MoveDir = Vector3.zero;
        }

        /// <summary>
        /// The flash dial let go (JoystickListener): the unit turns the way it was aimed (its Skilltransform) and the
        /// flash is asked for.
        /// </summary>
        private void _OnSkillEffect(object sender, EventArgs e)
        {
            RequestSkilleffectEvent args = e as RequestSkilleffectEvent;
            if (sender != Context || args == null || args.skilleffect != UseHeroSkillHelper.FLASH_EFFECT)
                return;
            Context.transform.rotation = Context.Skilltransform.rotation;
            SkillParam param = SkillParam.AutoCreate();
            param.raiser = Context;
            param.listTarget.Add(Context);
            UseHeroSkillHelper.RequestUseSummonerEffect(1, UseHeroSkillHelper.FLASH_EFFECT, param);
        }

        private bool _Can(CharactorDataDefine.EACTORDATA state)
        {
            bool value = true;
            Context.GetState((int)state, ref value);
            return value;
        }

        private float _MoveSpeed()
        {
            int v;
            Context.DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_MOVE_SPEED, out v);
            return v > 0 ? v / 100f : DEFAULT_MOVE_SPEED;
        }

        /// <summary>
        /// The level of the unit's normal attack skill (its cooldown and effects), or null.
        /// </summary>
        private SkillLevel _AttackSkill()
        {
            return Context.staticData != null ? TSingleton<SkillDataManager>.GetInstance().GetSkillLevelModel(Context.staticData.AttackSkillID, 1) : null;
        }

        /// <summary>
        /// Seconds between two normal attacks: the attack skill's cooldown (1 s without one) at the
        /// attack speed, a percent of that rate.
        /// </summary>
        private float _AttackInterval()
        {
            int v;
            Context.DynamicData.GetValue((int)CharactorDataDefine.EACTORDATA.HERO_CURR_ATK_SPEED, out v);
            SkillLevel skill = _AttackSkill();
            float cd = skill != null && skill.CDTime > 0 ? skill.CDTime / 1000f : 1f;
            return v > 0 ? cd * 100f / v : cd;
        }

        private void _Stop()
        {
            Context.SetVelocity(Vector3.zero);
        }

        /// <summary>
        /// Moves by velocity along dir (flat), turning the unit that way, when it may move.
        /// </summary>
        private void _Move(Vector3 dir)
        {
            dir.y = 0f;
            if (dir == Vector3.zero || !_Can(CharactorDataDefine.EACTORDATA.STATE_MOVE))
            {
                _Stop();
                return;
            }
            dir.Normalize();
            Context.SetVelocity(dir * _MoveSpeed());
            Context.RotateMove(Quaternion.LookRotation(dir));
        }

        private void _Face(DynamicCharactor target)
        {
            Vector3 dir = target.transform.position - Context.transform.position;
            dir.y = 0f;
            if (dir != Vector3.zero)
                Context.RotateMove(Quaternion.LookRotation(dir));
        }

        private bool _TargetValid()
        {
            return SelectTargetHelper.CheckCanSetTargetToHero(Context, Context.CurrentEnemy);
        }

        private bool _InAttackRange(DynamicCharactor target)
        {
            float range = Context.staticData != null ? Context.staticData.AttackRange : 0f;
            return Vector3.Distance(Context.transform.position, target.transform.position)
                <= range + Context.colliderRaidus + target.colliderRaidus;
        }

        /// <summary>
        /// The unit's model plays the skill's release motion (SkillData ReleaseMotion) when it has
        /// that clip; the clip's key events (sound, effect) go off as it plays.
        /// </summary>
        private void _PlayMotion(int skillID)
        {
            galvaTra.GameObjectController.AnimationController.BasicAnimationController anim = Context.animation;
            SkillModel skill = TSingleton<SkillDataManager>.GetInstance().GetSkillModel(skillID);
            if (anim != null && skill != null && !string.IsNullOrEmpty(skill.SkillAnimation))
                anim.Play(skill.SkillAnimation, true);
        }

        /// <summary>
        /// The normal attack's hit, with the damage of the attack skill's effects.
        /// </summary>
        private void _Hit(DynamicCharactor target)
        {
            target.OnDamage(Context, UseHeroSkillHelper.SkillDamage(Context, _AttackSkill(), target), default(EDamageSourceType));
        }

        /// <summary>
        /// The parts every state shares.
        /// </summary>
        private abstract class ActState : TState<DynamicCharactor>
        {
            protected CAttackTargetFSM m_fsm;
            protected float m_Time = 0f;

            protected ActState(CAttackTargetFSM fsm)
            {
                m_fsm = fsm;
            }

            public int Index { get; set; }
            public virtual bool CanInterrupt(int iTargetIndex) { return true; }
            public virtual bool CanForceInterrupt(int iTargetIndex) { return CanInterrupt(iTargetIndex); }
            public bool TryChange() { return true; }
            public virtual bool OnEnter() { m_Time = 0f; return true; }
            public bool OnExit() { return true; }
            public abstract int Update(float fElapseTime);
            public void FixedUpdate(float fElapseTime) { }
            public void SetContext(DynamicCharactor context) { }
            public void Reset() { m_Time = 0f; }
            public void Dispose(bool bShouldRecycle) { m_fsm = null; }
        }

        /// <summary>
        /// Standing, or moving along the stick or to a point; an attack asked for starts the chase.
        /// </summary>
        private class IdleState : ActState
        {
            public IdleState(CAttackTargetFSM fsm) : base(fsm) { }

            public override int Update(float fElapseTime)
            {
                CAttackTargetFSM f = m_fsm;
                if (f.m_bAttack && f._TargetValid())
                {
                    f._ChangeState((int)EAttackActState.eAAS_ATTACK, false, false);
                    return 0;
                }
                f.m_bAttack = false;
                if (f.m_bMoveToPoint)
                {
                    Vector3 delta = f.m_MovePoint - f.Context.transform.position;
                    delta.y = 0f;
                    if (delta.magnitude <= f._MoveSpeed() * fElapseTime)
                        f.m_bMoveToPoint = false;
                    else
                    {
                        f._Move(delta);
                        return 0;
                    }
                }
                f._Move(f.m_MoveDir);
                return 0;
            }
        }

        /// <summary>
        /// Going for the target: walks into attack range, then swings whenever the attack is ready.
        /// </summary>
        private class ChaseState : ActState
        {
            public ChaseState(CAttackTargetFSM fsm) : base(fsm) { }

            public override int Update(float fElapseTime)
            {
                CAttackTargetFSM f = m_fsm;
                if (!f.m_bAttack || !f._TargetValid())
                {
                    f.m_bAttack = false;
                    f._Stop();
                    f._ChangeState((int)EAttackActState.eAAS_IDLE, true, false);
                    return 0;
                }
                DynamicCharactor target = f.Context.CurrentEnemy;
                if (!f._InAttackRange(target))
                {
                    f._Move(target.transform.position - f.Context.transform.position);
                    return 0;
                }
                f._Stop();
                f._Face(target);
                if (f.m_AttackCD <= 0f && f._Can(CharactorDataDefine.EACTORDATA.STATE_NORMAL_ATTACK))
                    f._ChangeState((int)EAttackActState.eAAS_COMMON, true, false);
                return 0;
            }
        }

        /// <summary>
        /// The normal attack swing: its hit lands part way through; only then can a move or
        /// another order break it off.
        /// </summary>
        private class SwingState : ActState
        {
            private bool m_bHit = false;
            private float m_Length = 1f;

            public SwingState(CAttackTargetFSM fsm) : base(fsm) { }

            public override bool CanInterrupt(int iTargetIndex) { return m_bHit; }

            public override bool OnEnter()
            {
                base.OnEnter();
                m_bHit = false;
                m_Length = m_fsm._AttackInterval();
                m_fsm.m_AttackCD = m_Length;
                if (m_fsm.Context.staticData != null)
                    m_fsm._PlayMotion(m_fsm.Context.staticData.AttackSkillID);
                return true;
            }

            public override int Update(float fElapseTime)
            {
                CAttackTargetFSM f = m_fsm;
                m_Time += fElapseTime;
                if (!m_bHit && m_Time >= m_Length * SWING_HIT_RATE)
                {
                    m_bHit = true;
                    if (f._TargetValid())
                        f._Hit(f.Context.CurrentEnemy);
                }
                if (m_bHit && (m_Time >= m_Length * 2f * SWING_HIT_RATE || f.m_MoveDir != Vector3.zero || f.m_bMoveToPoint || !f.m_bAttack))
                    f._ChangeState(f.m_bAttack ? (int)EAttackActState.eAAS_ATTACK : (int)EAttackActState.eAAS_IDLE, true, false);
                return 0;
            }
        }

        /// <summary>
        /// A skill being cast: the unit stands until its channel time is over.
        /// </summary>
        private class SkillState : ActState
        {
            public SkillState(CAttackTargetFSM fsm) : base(fsm) { }

            public override bool CanInterrupt(int iTargetIndex) { return m_Time >= m_fsm.m_SkillTime; }

            public override bool OnEnter()
            {
                base.OnEnter();
                m_fsm._Stop();
                return true;
            }

            public override int Update(float fElapseTime)
            {
                m_Time += fElapseTime;
                if (m_Time < m_fsm.m_SkillTime)
                    return 0;
                CAttackTargetFSM f = m_fsm;
                f._ChangeState(f.m_bAttack ? (int)EAttackActState.eAAS_ATTACK : (int)EAttackActState.eAAS_IDLE, true, false);
                UseSkillSuccessArgs end = TEventArgs<UseSkillSuccessArgs>.AutoCreate();
                end.SkillID = f.m_SkillID;
                TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.USING_SKILL_SUCCESS_END, f.Context, end);
                return 0;
            }
        }
    }
}
