/*
 * Drives a hero's minimap marker. Awake takes sprites and effect objects from XDataMiniMap_Hero,
 * subscribes to the skill-success, skill-end, slide-control-end and joystick events, and sets
 * CameraAngle from the player-number mode. OnDestroy removes all four subscriptions. SetInfo sets
 * the icon and the tracked actor, and SetTeam, SetBigMapTeam and SetCamp show and colour the rim
 * and direction sprites. Skill events that pass checkState show or hide the transmit and back-home
 * effects, and joystick events rotate the skill-direction indicator while the tracked actor is the
 * active hero.
 */
using UnityEngine;
using cybeZo;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Helper;

public class MiniMap_Hero : BaseMiniMapObject
{
    #region 字段

    private UISprite Icon;     // 玩家头像
    private UISprite Rim;      // 大小框
    private UISprite mDirRim; // 小图标
    /// <summary>
    /// These objects come only from the data component, so any of them can be null, and each use
    /// checks first.
    /// </summary>
    private GameObject objTransEffect; // skillEffect
    private GameObject objBackEffect;
    private GameObject objSkillDirection;
    private GameObject objTransTargetEffect;
    private GameObject objSign;

    private float mIconAngle;
    private DynamicCharactor m_actor;

    private Color AllyColor = Color.green;
    private Color EnemyColor = Color.red;
    private Color MyColor = Color.yellow;

    private Color activeColor = Color.yellow;

    /// <summary>
    /// Makes sure the tween range is scaled only once, on the first transmit.
    /// </summary>
    private bool bTransScale = false;

    private CampType mCampType;

    /// <summary>
    /// Only these two skill IDs pass checkState.
    /// </summary>
    private int transSkillID = 1030001;
    private int backHomeSkillID = 1030000;

    /// <summary>
    /// Defaults to 40 and is then set by InData.
    /// </summary>
    private int CameraAngle = 40;

    #endregion

    #region Mono

    private void Awake()
    {
        base.Awake();
        XDataMiniMap_Hero data = GetComponent<XDataMiniMap_Hero>();
        if (data != null)
        {
            this.enabled = data.enabled;
            this.Icon = data.Icon;
            this.Rim = data.Rim;
            this.mDirRim = data.dirRim;

            this.objSign = data.objSign;
            this.objBackEffect = data.objBackEffect;
            this.objTransEffect = data.objTransEffect;
            this.objSkillDirection = data.objSkillDirection;
            this.objTransTargetEffect = data.objTransTargetEffect;
            Destroy(data);
        }
        // Every hero marker receives every event; the handlers filter by actor through checkState
        // or the active-hero check.
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.USING_SKILL_SUCCESS_END, _OnSkillUseEnd);
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.USING_SKILL_SUCCESS, OnUseSkillSuccess);
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.SLIDECONTROL_END, _OnNotifyJoystickMoveEnd);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.JOYSTICK_SKILL_EVENT, _OnNotifyJoyStickMove);
        InData();
    }

    private void OnDestroy()
    {
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.USING_SKILL_SUCCESS_END, _OnSkillUseEnd);
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.USING_SKILL_SUCCESS, OnUseSkillSuccess);
        TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.SLIDECONTROL_END, _OnNotifyJoystickMoveEnd);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.JOYSTICK_SKILL_EVENT, _OnNotifyJoyStickMove);
        Icon = null;
        Rim = null;
        mDirRim = null;
    }

    #endregion

    private void InData()
    {
        // Handred gives 40 and Five gives 45; any other mode keeps the default 40.
        if (TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.Handred)
        {
            this.CameraAngle = 40;
        }
        else if (TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode == CombatPlayerNumberMode.Five)
        {
            this.CameraAngle = 45;
        }
    }

    /// <summary>
    /// A null atlas keeps the current atlas, but the sprite name is always assigned. A null actor
    /// keeps the previously tracked one.
    /// </summary>
    public void SetInfo(DynamicCharactor actor, UIAtlas atlasName, string spriteName)
    {
        if (Icon != null)
        {
            if (atlasName != null)
            {
                Icon.atlas = atlasName;
            }
            Icon.spriteName = spriteName;
        }
        if (actor != null)
        {
            this.m_actor = actor;
        }
    }

    /// <summary>
    /// For the player's team Rim is hidden and mDirRim shown; for other teams it is the reverse.
    /// Colours are set on the hidden sprite as well.
    /// </summary>
    public void SetTeam(int teamId, bool bSelf)
    {
        if (Rim != null)
        {
            if (teamId == LevelInfoManager.GetInstance().PlayerTeamID)
            {
                Rim.cachedGameObject.SetActive(false);
                if(bSelf)
                {
                    Rim.color = MyColor;
                }
                else
                {
                    Rim.color = AllyColor;
                }
            }
            else
            {
                Rim.cachedGameObject.SetActive(true);
                Rim.color = EnemyColor;
            }
        }
        if (mDirRim != null)
        {
            if (teamId == LevelInfoManager.GetInstance().PlayerTeamID)
            {
                mDirRim.cachedGameObject.SetActive(true);
                if (bSelf)
                {
                    mDirRim.color = MyColor;
                }
                else
                {
                    mDirRim.color = AllyColor;
                }
            }
            else
            {
                mDirRim.cachedGameObject.SetActive(false);
                mDirRim.color = EnemyColor;
            }
        }
    }

    /// <summary>
    /// On the big map the rim is always shown and the direction sprite always hidden, the reverse
    /// of SetTeam's own-team case.
    /// </summary>
    public void SetBigMapTeam(int teamId, bool bSelf)
    {
        if(Rim != null)
        {
            Rim.cachedGameObject.SetActive(true);
            if(teamId == LevelInfoManager.GetInstance().PlayerTeamID)
            {
                if (bSelf)
                {
                    Rim.color = MyColor;
                }
                else
                {
                    Rim.color = AllyColor;
                }
            }
            else
            {
                Rim.color = EnemyColor;
            }
        }
        if (mDirRim != null)
        {
            mDirRim.cachedGameObject.SetActive(false);
        }
    }

    public void SetCamp(CampType campType, bool bActive)
    {
        if (mDirRim != null)
        {
            mDirRim.cachedGameObject.SetActive(true);
            // An active marker uses the yellow activeColor instead of the camp tint.
            if (bActive)
            {
                SetSpriteColor(mDirRim, activeColor);
            }
            else
            {
                SetSpriteCamp(mDirRim, campType);
            }
        }
        if (Rim != null)
        {
            Rim.cachedGameObject.SetActive(false);
        }

        mCampType = campType;
    }

    public void UpdateIconRotation()
    {
        if (Icon)
        {
            // The icon is counter-rotated against the marker, less 40°. A marker z of 30 gives
            // -70. Because eulerAngles reports z in 0–360, a marker z of 350 gives -390, the same
            // as -30.
            mIconAngle = transform.localRotation.eulerAngles.z * -1f - 40f;
            Icon.cachedTransform.localRotation = Quaternion.Euler(0f, 0, mIconAngle);
            if (objSign)
            {
                objSign.transform.localRotation = Quaternion.Euler(0f, 0, mIconAngle);
            }
        }
    }

    private void OnUseSkillSuccess(object raiser, System.EventArgs e)
    {
        if (!checkState(raiser, e))
        {
            return;
        }
        UseSkillSuccessArgs arg = e as UseSkillSuccessArgs;
        // The transmit effect needs the actor's current transmit target; without one nothing is
        // shown.
        if(arg.SkillID == transSkillID)
        {
            if(m_actor.CurrentTransmits == null)
            {
                return;
            }
            if(objTransEffect)
            {
                objTransEffect.SetActive(true);
            }
            if(objTransTargetEffect)
            {
                // The target position is converted through MiniMap_3v3. The effect is reparented
                // to the marker's parent so it stays at the target instead of moving with the
                // hero.
                Vector3 end = MiniMap_3v3.Instance.ConvertWorldToMiniMap(m_actor.CurrentTransmits.transform.position);
                objTransTargetEffect.transform.SetParent(this.transform.parent);
                // NightMoon negates x and y, mirroring the map as the player's view does.
                if (LevelInfoManager.GetInstance().PlayerTeamCamp == CampType.NightMoon)
                {
                    end.x = end.x * -1f;
                    end.y = end.y * -1f;
                }
                objTransTargetEffect.transform.localPosition = end;
                TweenScale tween = objTransTargetEffect.GetComponent<TweenScale>();
                // from and to are multiplied by the marker's x scale only once. With scale 0.5,
                // from 1 becomes 0.5; scaling again on a later cast would give 0.25.
                if(tween && !bTransScale)
                {
                    bTransScale = true;
                    tween.from = tween.from * this.transform.localScale.x;
                    tween.to = tween.to * this.transform.localScale.x;
                }
                objTransTargetEffect.SetActive(true);
            }
        }
        if(arg.SkillID == backHomeSkillID)
        {
            if (objBackEffect)
            {
                objBackEffect.SetActive(true);
            }
        }
    }

    private void _OnSkillUseEnd(object raiser, System.EventArgs e)
    {
        if (!checkState(raiser, e))
        {
            return;
        }
        // checkState has already ensured the args are non-null UseSkillSuccessArgs.
        UseSkillSuccessArgs arg = e as UseSkillSuccessArgs;
        if (arg.SkillID == transSkillID)
        {
            if (objTransEffect)
            {
                objTransEffect.SetActive(false);
            }
            if (objTransTargetEffect)
            {
                // The target effect goes back to the origin of the parent it was moved to, and is
                // then hidden.
                objTransTargetEffect.transform.localPosition = Vector3.zero;
                objTransTargetEffect.SetActive(false);
            }
        }
        if (arg.SkillID == backHomeSkillID)
        {
            if (objBackEffect)
            {
                objBackEffect.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Returns true only when a tracked actor exists and is on the player's team (in observer mode,
    /// any team). The raiser must also be that actor, the args UseSkillSuccessArgs, and the skill
    /// one of the two IDs.
    /// </summary>
    private bool checkState(object raiser, System.EventArgs e)
    {
        if(m_actor == null)
        {
            return false;
        }

        if(!LevelInfoManager.GetInstance().m_bObserverMode && m_actor.TeamID != LevelInfoManager.GetInstance().PlayerTeamID)
        {
            return false;
        }
        DynamicCharactor actor = raiser as DynamicCharactor;
        if (actor == null)
        {
            return false;
        }
        if(actor != m_actor)
        {
            return false;
        }
        UseSkillSuccessArgs arg = e as UseSkillSuccessArgs;
        if(arg == null)
        {
            return false;
        }
        if(arg.SkillID != transSkillID && arg.SkillID != backHomeSkillID)
        {
            return false;
        }
        return true;
    }

    private void _OnNotifyJoyStickMove(object param)
    {
        // The unboxing cast runs before the checks, so a parameter that is not a boxed float
        // throws InvalidCastException.
        float rot = (float)param;
        if (BvEventProcess.Instance.CurActiveHero == null || m_actor == null)
        {
            return;
        }
        if (BvEventProcess.Instance.CurActiveHero != m_actor)
        {
            return;
        }
        if (objSkillDirection != null)
        {
            objSkillDirection.SetActive(true);
            if (LevelInfoManager.GetInstance().PlayerTeamCamp == CampType.StarKing)
            {
                // World z rotation is CameraAngle minus the stick angle. For example, rot 90 with
                // CameraAngle 40 gives -50, and the NightMoon branch adds 180, giving 130.
                objSkillDirection.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -rot + CameraAngle));
            }
            else
            {
                objSkillDirection.transform.rotation = Quaternion.Euler(new Vector3(0, 0, -rot + CameraAngle + 180));
            }
        }
    }

    /// <summary>
    /// The indicator is hidden on any slide-control end, whatever the sender.
    /// </summary>
    private void _OnNotifyJoystickMoveEnd(object sender, System.EventArgs param)
    {
        if (objSkillDirection != null)
        {
            objSkillDirection.SetActive(false);
        }
    }
}
