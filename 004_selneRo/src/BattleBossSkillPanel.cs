/*
 * Drives the boss-skill button in the battle UI. Awake copies settings from an
 * XDataBattleBossSkillPanel component when present, hooks clicks on the "BattleSkill" child, and
 * registers listeners for battle start and for the battle shop showing or hiding. When the battle
 * starts, SkillIDChange is subscribed to the active hero's BossSkillPanel effect entry. A positive
 * id swaps the icon, plays "SkillAnimation" and can start an effect that Update moves from a
 * character's projected screen position toward mPos. A negative id plays "SkillBackAnimation" and
 * hides the button effect. A click runs _CheckCanClick and either asks the hero's effect data to
 * use the skill or shows an error tip.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameLogic;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.Helper;
using selneRo.Project.Assets.Scripts.LevelScript;
using selneRo.Project.Assets.Scripts.LevelScript.Actor;
using ActionFSM = selneRo.Project.Assets.Scripts.LevelScript.Actor.ActionFSM;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.UIScript;
using galvaTra.Audio;
using galvaTra.Charactor;
using cybeZo;
using cybeZo.Helper;

public class BattleBossSkillPanel : MonoBehaviour
{
    private Transform m_skillicon;
    /// <summary>
    /// Skill id last reported by the effect entry; _CheckCanClick looks up this id's model and its
    /// level-1 data.
    /// </summary>
    private int m_skillid = 0;
    private Animation m_skillanim = null;
    public GameObject mAttackSkill;
    public GameObject mEffect;
    public GameObject mPos;
    public GameObject mbuttonEffect;
    private Transform m_UISprite;
    private Camera gameCamera;
    private Camera uiCamera;
    /// <summary>
    /// Step size per second, in localPosition units, for the flying effect.
    /// </summary>
    public float mSpeed = 1000;
    /// <summary>
    /// Set by SkillIDChange when a flight starts and cleared by Updateeffect on arrival; while
    /// false, Updateeffect keeps mEffect hidden.
    /// </summary>
    private bool m_fly = false;
    private Vector3 m_effect = Vector3.zero;
    /// <summary>
    /// Disabled while the battle shop panel is shown and enabled again when it hides.
    /// </summary>
    private SphereCollider buttonCollider;

    void Awake()
    {
        //数据复制处理
        XDataBattleBossSkillPanel Data = this.GetComponent<XDataBattleBossSkillPanel>();
        // When the data component exists, its values replace the inspector values, including
        // enabled; mAttackSkill must still end up non-null because the next lines dereference it.
        if (Data != null)
        {
            this.enabled = Data.enabled;
            this.mAttackSkill = Data.mAttackSkill;
            this.mEffect = Data.mEffect;
            this.mPos = Data.mPos;
            this.mbuttonEffect = Data.mbuttonEffect;
            this.mSpeed = Data.mSpeed;
            this.buttonCollider = Data.buttonCollider;
        }

        m_skillicon = mAttackSkill.transform;
        m_skillanim = this.gameObject.GetComponent<Animation>();
        m_UISprite = mAttackSkill.transform.Find("BattleSkill");
        if (null != m_UISprite)
        {
            //监听光灵BOSS技能按钮点击消息
            UIEventListener.Get(m_UISprite.gameObject).onClick = OnClick;
        }

        // An id of 0 is only stored, so the icon is unchanged and clicks look up skill 0 until the
        // effect entry reports another id.
        SkillIDChange(0);
        _InitListener();
    }

    void OnDestroy()
    {
        _RemoveListener();
    }

    // Update is called once per frame
    void Update()
    {
        Updateeffect();
    }

    void OnClick(GameObject obj)
    {
        // A null hero comes back as ERROR_UNKNOWN, so the request below runs only with a hero that
        // passed every check.
        UseHeroSkillHelper.UseSkillCheck chkRet = _CheckCanClick(BvEventProcess.Instance.CurActiveHero);

        if (chkRet == UseHeroSkillHelper.UseSkillCheck.SUCCESS)
        {
            //发送请求释放技能的网络消息
            BvEventProcess.Instance.CurActiveHero.BEffectData.UseBattleBossEffect(BattleSpecialEffectType.BossSkillPanel, BvEventProcess.Instance.CurActiveHero);
        }
        else
        {
            OutputErrors(chkRet);
        }
    }

    /// <summary>
    /// Only four results show a red tip; ERROR_UNKNOWN and any other result return silently.
    /// </summary>
    void OutputErrors(UseHeroSkillHelper.UseSkillCheck result)
    {
        if (null == BattleViewTips.Instance)
        {
            return;
        }
        if (result == UseHeroSkillHelper.UseSkillCheck.ERROR_NO_TARGET)
        {
            BattleViewTips.Instance.OutputTips(BattleViewTips.TipsSource.UseSkillError, UIHelper.getString(258), Color.red);
        }
        else if (result == UseHeroSkillHelper.UseSkillCheck.ERROR_TARGET_IS_NOT_FIT)
        {
            BattleViewTips.Instance.OutputTips(BattleViewTips.TipsSource.UseSkillError, UIHelper.getString(259), Color.red);
        }
        else if (result == UseHeroSkillHelper.UseSkillCheck.ERROR_OUT_OF_MAX_DISTANCE)
        {
            BattleViewTips.Instance.OutputTips(BattleViewTips.TipsSource.UseSkillError, UIHelper.getString(260), Color.red);
        }
        else if (result == UseHeroSkillHelper.UseSkillCheck.ERROR_NO_CONSUME)
        {
            BattleViewTips.Instance.OutputTips(BattleViewTips.TipsSource.UseSkillError, UIHelper.getString(261), Color.red);
        }
    }

    //技能图标改变
    void SkillIDChange(int skillid)
    {
        // Without the icon transform from Awake, the id is not even stored.
        if (null == m_skillicon)
            return;
        m_skillid = skillid;
        // Three cases: 0 only records the id, a negative id runs the back animation and hides the
        // button effect, and a positive id, for example 3, sets the sprite to "AttackSkill_3" and
        // plays the skill animation.
        if (skillid <= 0)
        {
            if (0 == skillid)
            {
                return;
            }
            else
            {
                if (null != m_skillanim && !m_skillanim.IsPlaying("SkillBackAnimation"))
                {
                    m_skillanim.Play("SkillBackAnimation");
                }

                if (null != mbuttonEffect)
                {
                    mbuttonEffect.SetActive(false);
                }
            }
        }
        else
        {
            // A flight starts only when the effect entry exists and the character with its
            // CreateID is valid; the effect is placed at that character's projected UI position.
            if (null != BvEventProcess.Instance.CurActiveHero.BEffectData[BattleSpecialEffectType.BossSkillPanel])
            {
                DynamicCharactor tCharactor = DynamicCharactorMgr.GetInstance().FindCharactor(BvEventProcess.Instance.CurActiveHero.BEffectData[BattleSpecialEffectType.BossSkillPanel].CreateID);
                if (CharactorHelper.IsValid(tCharactor))
                {
                    // Before the cameras are cached at battle start, GetLocalPosition returns this
                    // panel's own position, so the effect starts from the button.
                    m_effect = GetLocalPosition(tCharactor.transform.position);
                    Playaudio(6050);

                    mEffect.transform.position = m_effect;

                    m_fly = true;
                }
            }

            UISprite targetSprite = m_UISprite.gameObject.GetComponent<UISprite>();
            
            if (null != targetSprite)
            {
                targetSprite.spriteName = string.Format("AttackSkill_" + skillid.ToString());
            }

            // The IsPlaying guard keeps a repeated id from restarting a clip that is already
            // running.
            if (null != m_skillanim && !m_skillanim.IsPlaying("SkillAnimation"))
            {
                m_skillanim.Play("SkillAnimation");
            }
        }
    }

    void Playaudio(int id)
    {
        // No sound is played when there is no active hero.
        if(BvEventProcess.Instance.CurActiveHero != null)
            TSingleton<AudioController>.GetInstance().PlayAudio(id, BvEventProcess.Instance.CurActiveHero.audio);
    }

    /// <summary>
    /// Moves the effect in local X and Y only; z is zeroed in the offset. For example, with mSpeed
    /// 1000 and a 0.016 s frame the step is 16 units, so a 100-unit gap shrinks to 84. If mPos is
    /// null, the effect stays shown and never lands.
    /// </summary>
    void Updateeffect()
    {
        if (!m_fly)
        {
            if (mEffect.activeSelf)
            {
                mEffect.SetActive(false);
            }
            return;
        }

        if (!mEffect.activeSelf)
        {
            mEffect.SetActive(true);
        }

        if (null != mPos)
        {
            Vector3 dis = mPos.transform.localPosition - mEffect.transform.localPosition;
            dis.z = 0;

            mEffect.transform.localPosition += (dis.normalized * Mathf.Min(mSpeed * Time.deltaTime, dis.magnitude));

            // The 10-unit threshold is measured before this frame's step; the step is capped at
            // the remaining distance, so the effect never passes mPos.
            if (dis.magnitude < 10f)
            {
                if (null != mbuttonEffect)
                {
                    // The root is set here and SetGameObjLayer sets all descendants, so the whole
                    // effect hierarchy draws on "UI_Particle" before it is shown.
                    mbuttonEffect.layer = LayerMask.NameToLayer("UI_Particle");
                    SetGameObjLayer(mbuttonEffect);

                    mbuttonEffect.SetActive(true);
                }

                m_fly = false;
            }
        }
    }
    //设置游戏对象Layer
    void SetGameObjLayer(GameObject obj)
    {
        // Walks depth-first and recurses into each non-null child.
        int childCount = obj.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            if (obj.transform.GetChild(i) != null)
            {
                obj.transform.GetChild(i).gameObject.layer = LayerMask.NameToLayer("UI_Particle");
                SetGameObjLayer(obj.transform.GetChild(i).gameObject);
            }
        }
    }

    //获取UI坐标
    Vector3 GetLocalPosition(Vector3 pos)
    {
        // The cameras are cached only in _OnBattleStartStateChanged.
        if (null == gameCamera || null == uiCamera)
        {
            return this.gameObject.transform.position;
        }
        // Converts a world point to game-camera viewport coordinates, then into world space on the
        // UI camera, and flattens z to 0 for the UI plane.
        pos = gameCamera.WorldToViewportPoint(pos);
        pos = uiCamera.ViewportToWorldPoint(pos);
        pos.z = 0f;

        return pos;
    }

    #region 监听
    /// <summary>
    /// Acts only when the battle turns started, and only if the hero and its BossSkillPanel entry
    /// exist. Each of those calls caches any missing camera and adds SkillIDChange to the entry.
    /// </summary>
    void _OnBattleStartStateChanged(bool cur, bool last)
    {
        if (cur)
        {
            if (null == BvEventProcess.Instance.CurActiveHero)
            {
                return;
            }
            if (null == BvEventProcess.Instance.CurActiveHero.BEffectData || null == BvEventProcess.Instance.CurActiveHero.BEffectData[BattleSpecialEffectType.BossSkillPanel])
            {
                return;
            }

            if (gameCamera == null)
            {
                gameCamera = Camera.main;
            }
            if (uiCamera == null)
            {
                uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
            }

            BvEventProcess.Instance.CurActiveHero.BEffectData[BattleSpecialEffectType.BossSkillPanel].AddChangeListener(SkillIDChange);
        }
    }

    void _InitListener()
    {
        // Paired with _RemoveListener, which OnDestroy calls.
        TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.AddListener(_OnBattleStartStateChanged);
        UIEventManager.Instance.AddEventListener(UIEventDefine.NormalEvent.BattleShop_ShowPanel, _OnShowBattleShopPanel);
        UIEventManager.Instance.AddEventListener(UIEventDefine.NormalEvent.BattleShop_HidePanel, _OnHideBattleShopPanel);
    }

    void _RemoveListener()
    {
        TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.RemoveListener(_OnBattleStartStateChanged);
        UIEventManager.Instance.RemoveEventListener(UIEventDefine.NormalEvent.BattleShop_ShowPanel, _OnShowBattleShopPanel);
        UIEventManager.Instance.RemoveEventListener(UIEventDefine.NormalEvent.BattleShop_HidePanel, _OnHideBattleShopPanel);
        // SkillIDChange is removed only from the entry of the hero that is active at destroy time.
        if (null != BvEventProcess.Instance.CurActiveHero
            && null != BvEventProcess.Instance.CurActiveHero.BEffectData
            && null != BvEventProcess.Instance.CurActiveHero.BEffectData[BattleSpecialEffectType.BossSkillPanel])
        {
            BvEventProcess.Instance.CurActiveHero.BEffectData[BattleSpecialEffectType.BossSkillPanel].RemoveChangeListener(SkillIDChange);
        }
    }

    void _OnShowBattleShopPanel(System.Object param)
    {
        if (null != this.buttonCollider)
        {
            this.buttonCollider.enabled = false;
        }
    }

    void _OnHideBattleShopPanel(System.Object param)
    {
        if (null != this.buttonCollider)
        {
            this.buttonCollider.enabled = true;
        }
    }

    /// <summary>
    /// Checks run in order: actor present, alive, effect data, BossSkillPanel entry, then three
    /// state masks, then skill data. Any failure so far gives ERROR_UNKNOWN. Only COMMON_SKILL_TYPE
    /// skills also check the target, its type and the distance; every other type succeeds here.
    /// </summary>
    UseHeroSkillHelper.UseSkillCheck _CheckCanClick(DynamicCharactor actor)
    {
        //判断是否是有效角色
        if (null == actor)
            return UseHeroSkillHelper.UseSkillCheck.ERROR_UNKNOWN;

        if (!actor.Alive.Value)
        {
            return UseHeroSkillHelper.UseSkillCheck.ERROR_UNKNOWN;
        }

        if (null == actor.BEffectData)
        {
            return UseHeroSkillHelper.UseSkillCheck.ERROR_UNKNOWN;
        }

        if (null == actor.BEffectData[BattleSpecialEffectType.BossSkillPanel])
        {
            return UseHeroSkillHelper.UseSkillCheck.ERROR_UNKNOWN;
        }

        bool bFind = false;
        // Blocks the skill when GetState fails or reports the state as present; the same rule
        // applies to the two masks below.
        if (!actor.GetState(DynamicCharactor.DYNAMIC_CHARACTOR_STATE_GAN_RAO_MASK, ref bFind) || bFind)
        {
            return UseHeroSkillHelper.UseSkillCheck.ERROR_UNKNOWN;
        }

        bFind = false;
        if (!actor.GetState(DynamicCharactor.DYNAMIC_CHARACTOR_STATE_CONFUSE_MASK, ref bFind) || bFind)
        {
            return UseHeroSkillHelper.UseSkillCheck.ERROR_UNKNOWN;
        }

        bFind = false;
        if (!actor.GetState(DynamicCharactor.DYNAMIC_CHARACTOR_STATE_STUN_MASK, ref bFind) || bFind)
        {
            return UseHeroSkillHelper.UseSkillCheck.ERROR_UNKNOWN;
        }

        //初始化相关信息
        evvaRa.Skill.SkillModel m_model = TSingleton<SkillDataManager>.GetInstance().GetSkillModel(m_skillid);
        // Distance rules always come from level 1 of the skill.
        evvaRa.Skill.SkillLevel m_level = TSingleton<SkillDataManager>.GetInstance().GetSkillLevelModel(m_skillid, 1);
        if (null == m_model)
        {
            return UseHeroSkillHelper.UseSkillCheck.ERROR_UNKNOWN;
        }
        if (null == m_level)
        {
            return UseHeroSkillHelper.UseSkillCheck.ERROR_UNKNOWN;
        }
        //攻击技能
        if (m_model.OprationType == evvaRa.Skill.SkillModelDefine.ESkillOperationType.COMMON_SKILL_TYPE)
        {
            //目标
            bool bIsActorDeath = !CharactorHelper.IsValid(actor.CurrentEnemy) || !actor.CurrentEnemy.Alive.Value;
            if (bIsActorDeath)
            {
                //敌人已经不存在
                return UseHeroSkillHelper.UseSkillCheck.ERROR_NO_TARGET;
            }
            // The current enemy's role type must match the skill's enemy target mask.
            bool bEnemyTargetOk = UseHeroSkillHelper.CheckAffectRoleType(actor.CurrentEnemy.staticData.RoleType, m_model.EnemyTagetMask);
            if (!bEnemyTargetOk)
            {
                return UseHeroSkillHelper.UseSkillCheck.ERROR_TARGET_IS_NOT_FIT;
            }
            // When the bounded distance check returns false, the actor is set to IDLE through a
            // level event before the out-of-range result is returned.
            bool bDistanceOut = xGameObjectUtility.DistanceInScopeWithBound(actor.transform.position, actor.colliderRaidus, actor.CurrentEnemy.transform.position, actor.CurrentEnemy.colliderRaidus, m_level.MaxDistance);
            if (!bDistanceOut)
            {
                //修复技能释放过程中时的交互BUG
                ChangeActionArgs presseArgs = TEventArgs<ChangeActionArgs>.AutoCreate();
                presseArgs.actionStatus = (int)ACTION_STATUS.IDLE;
                presseArgs.operationt_changesource = ActionFSM.OperationTypeSource.OperationTypeSourceHeroSkill;
                TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.ChangeActionStatus, actor, presseArgs);

                return UseHeroSkillHelper.UseSkillCheck.ERROR_OUT_OF_MAX_DISTANCE;
            }
        }

        return UseHeroSkillHelper.UseSkillCheck.SUCCESS;
    }

    #endregion
}
