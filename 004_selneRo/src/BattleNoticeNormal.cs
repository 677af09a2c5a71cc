/*
 * Shows the standard battle notice banner. Awake copies widget references, team colors and audio
 * ids from the XDataBattleNoticeNormal component on the same object. Init then sets up PVE or PVP
 * notice handling and hides the banner. When the base class passes a notice to SetNoticeInfo, only
 * the DEFAULT and monster-kill types are processed, in a fixed order: attacker and defender icons,
 * frames, flags and text are filled first, then an animation clip is chosen, then a sound id is
 * picked. Observer mode changes the label styling and the frame colors.
 */
using UnityEngine;
using selneRo.GameLogic.Others.BattleNoticeSystem;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Helper;
using cybeZo;
using galvaTra.Audio;

/// <summary>
///  default notice
/// </summary>
public class BattleNoticeNormal : BaseBattleNotice
{
    #region Serialize Field
    /// <summary>
    /// Attacker widgets. SetNoticeDetailInfo shows or hides the mAttackObj container depending on
    /// whether the notice carries a positive attacker id.
    /// </summary>
    private GameObject mAttackObj;
    private UISprite mAttackIcon;
    private UISprite mAttackIconFrame;
    private UITexture mAttackHeadFrame;
    private UISprite mAttackCountryIcon;

    /// <summary>
    /// Defender widgets. The Clone set mirrors the defender slot and is filled with the same
    /// defender id, icon name and frame color as the main defender widgets.
    /// </summary>
    private GameObject mDefendObj;
    private UISprite mDefendIcon;
    private UISprite mDefendIconFrame;
    private UITexture mDefendHeadFrame;
    private UISprite mDefendCountryIcon;
    private UISprite mDefendCloneIcon;
    private UISprite mDefendCloneIconFrame;
    private UITexture mDefendCloneHeadFrame;
    private UISprite mDefendCloneCountryIcon;

    /// <summary>
    /// mContent receives the notice text and is also the anchor passed to SetIconPosition.
    /// mSubContent is only assigned from the data component here.
    /// </summary>
    private UILabel mContent;
    private UILabel mSubContent;

    /// <summary>
    /// Frame tints used outside observer mode. They are chosen relative to the local player's team,
    /// not to a fixed team number.
    /// </summary>
    private Color mAllyColor;
    private Color mEnemyColor;

    private int mDestroyTowerAudioID;
    private int mFirstBloodAudioID;
    private int mDoubleKillAudioID;
    private int mNormalKillAudioID;
    private int mKillSpreeAudioID;
    private int mDominatingAudioID;
    private int mWickedSickAudioID;
    private int mGodLikeAudioID;
    private int mHolyShitAudioID;
    private int mShutDownAudioID;
    private int mAcedAudioID;
    private int mTripleKillAudioID;
    private int mUltraKillAudioID;
    private int mRampageAudioID;
    #endregion Serialize Field

    #region Private Field
    /// <summary>
    /// Animation clip names. mKillAnim plays only for monster-kill notices whose defender is a
    /// positive id that is not a building; every other handled case plays mDefaultAnim.
    /// </summary>
    private string mDefaultAnim = "SituationNoticeAnimation";
    private string mKillAnim = "KilledAnimation";
    #endregion Private Field

    #region Unity Methods

    /// <summary>
    /// Runs base Awake first, then pulls every serialized reference and the enabled flag from
    /// XDataBattleNoticeNormal. If that component is missing, all widget fields stay null and the
    /// colors keep their default value, yet the observer styling and Init still run.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        var mXData = GetComponent<XDataBattleNoticeNormal>();
        if (null != mXData)
        {
            enabled = mXData.enabled;
            mAttackObj = mXData.attackObj;
            mAttackIcon = mXData.attackIcon;
            mAttackIconFrame = mXData.attackIconFrame;
            mAttackHeadFrame = mXData.attackHeadFrame;
            mAttackCountryIcon = mXData.attackCountryIcon;
            mDefendObj = mXData.defendObj;
            mDefendIcon = mXData.defendIcon;
            mDefendIconFrame = mXData.defendIconFrame;
            mDefendHeadFrame = mXData.defendHeadFrame;
            mDefendCountryIcon = mXData.defendCountryIcon;
            mDefendCloneIcon = mXData.defendCloneIcon;
            mDefendCloneIconFrame = mXData.defendCloneIconFrame;
            mDefendCloneHeadFrame = mXData.defendCloneHeadFrame;
            mDefendCloneCountryIcon = mXData.defendCloneCountryIcon;
            mContent = mXData.content;
            mSubContent = mXData.subContent;
            mAllyColor = mXData.allyColor;
            mEnemyColor = mXData.enemyColor;
            mDestroyTowerAudioID = mXData.DestroyTowerAudioID;
            mFirstBloodAudioID = mXData.FirstBloodAudioID;
            mDoubleKillAudioID = mXData.DoubleKillAudioID;
            mNormalKillAudioID = mXData.NormalKillAudioID;
            mKillSpreeAudioID = mXData.KillSpreeAudioID;
            mDominatingAudioID = mXData.DominatingAudioID;
            mWickedSickAudioID = mXData.WickedSickAudioID;
            mGodLikeAudioID = mXData.GodLikeAudioID;
            mHolyShitAudioID = mXData.HolyShitAudioID;
            mShutDownAudioID = mXData.ShutDownAudioID;
            mAcedAudioID = mXData.AcedAudioID;
            mTripleKillAudioID = mXData.TripleKillAudioID;
            mUltraKillAudioID = mXData.UltraKillAudioID;
            mRampageAudioID = mXData.RampageAudioID;
        }

        // In observer mode the main label gets a red outline. SetNoticeDetailInfo also strips NGUI
        // color markup from the text in this mode, so the text itself carries no inline colors.
        if (TSingleton<LevelInfoManager>.GetInstance().m_bObserverMode && null != mContent)
        {
            mContent.effectStyle = UILabel.Effect.Outline;
            mContent.effectColor = Color.red;
        }
        Init();
    }

    /// <summary>
    /// The teach combat model attaches a BattleNoticePVE component to this object. Every other
    /// model initializes the BattleNoticePVP singleton instead. In both cases the banner starts
    /// hidden.
    /// </summary>
    private void Init()
    {
        if (TSingleton<CombatDataRemoteManager>.GetInstance().comBatModel == CombatModel.EM_TEACH_MODEL)
        {
            gameObject.AddComponent<BattleNoticePVE>();
        }
        else
        {
            TSingleton<BattleNoticePVP>.GetInstance().BattleNoticePVPInit();
        }

        Hide();
    }

    /// <summary>
    /// The base implementation is called before the null check, so it receives the content even
    /// when it is null. Only DEFAULT and monster-kill notices are rendered here. Any other type
    /// falls through the switch with no text, animation or sound.
    /// </summary>
    protected override void SetNoticeInfo(BattleNoticeContent content)
    {
        base.SetNoticeInfo(content);
        if (null == content )
        {
            Debug.LogError("The Notice is null!");
            return;
        }
        switch (content.type)
        {
            case BattleNoticeDefine.TypeDefine.DEFAULT:
            case BattleNoticeDefine.TypeDefine.NOTICE_TYPE_MONSTER_KILL:
                {
                    // Widgets are filled before the clip plays, so the banner animates with the
                    // new icons and text already in place. The sound is chosen last.
                    SetNoticeDetailInfo(content.attackID, content.defendID, content.attackTeamID, content.content);
                    PlayNoticeAnimation(content);
                    PlayNoticeAudio(content);
                }
                break;
        }
    }

    /// <summary>
    /// An id of zero or less hides that side's container. A positive id looks up an icon name: the
    /// gore map mode uses the teaching-hero lookup and all other modes use the regular one. If the
    /// lookup returns an empty name, the container's active state and the icon are left as they
    /// were from the previous notice.
    /// </summary>
    private void SetNoticeDetailInfo(int attackId, int defendId, int attackTeamId, string content)
    {
        if (attackId > 0)
        {
            string attackIconName = string.Empty;
            if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.EM_GORE)
            {
                attackIconName = TSingleton<BattleNoticeMgr>.GetInstance().GetTeachHeroIconByInstanceID(attackId);
            }
            else
            {
                attackIconName = TSingleton<BattleNoticeMgr>.GetInstance().GetHeroIconByInstanceID(attackId);
            }

            if (attackIconName != string.Empty)
            {
                if (!mAttackObj.activeSelf)
                {
                    mAttackObj.SetActive(true);
                }
                SetIcon(mAttackIcon, attackIconName, true);
            }
        }
        else if (mAttackObj.activeSelf)
        {
            mAttackObj.SetActive(false);
        }

        if (defendId > 0)
        {
            string defendIconName = string.Empty;
            if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.EM_GORE)
            {
                defendIconName = TSingleton<BattleNoticeMgr>.GetInstance().GetTeachHeroIconByInstanceID(defendId);
            }
            else
            {
                defendIconName = TSingleton<BattleNoticeMgr>.GetInstance().GetHeroIconByInstanceID(defendId);
            }

            if (defendIconName != string.Empty)
            {
                if (!mDefendObj.activeSelf)
                {
                    mDefendObj.SetActive(true);
                }
                SetIcon(mDefendIcon, defendIconName, true);
                SetIcon(mDefendCloneIcon, defendIconName, true);
            }
        }
        else if (mDefendObj.activeSelf)
        {
            mDefendObj.SetActive(false);
        }

        // Observer mode has no local team, so colors are fixed by team number. When team 1
        // attacks, the attacker frame is blue and the defender frames are red; any other team
        // swaps them. Otherwise, an attacker on PlayerTeamID gets the ally tint and the defenders
        // get the enemy tint. For example, with PlayerTeamID 2 and attackTeamId 1, the attacker
        // frame is enemy-colored and both defender frames are ally-colored.
        if (TSingleton<LevelInfoManager>.GetInstance().m_bObserverMode)
        {
            if (attackTeamId == 1)
            {
                SetIconFrame(mAttackIconFrame, Color.blue);
                SetIconFrame(mDefendIconFrame, Color.red);
                SetIconFrame(mDefendCloneIconFrame, Color.red);
            }
            else
            {
                SetIconFrame(mAttackIconFrame, Color.red);
                SetIconFrame(mDefendIconFrame, Color.blue);
                SetIconFrame(mDefendCloneIconFrame, Color.blue);
            }
        }
        else
        {
            if (attackTeamId == TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID)
            {
                SetIconFrame(mAttackIconFrame, mAllyColor);
                SetIconFrame(mDefendIconFrame, mEnemyColor);
                SetIconFrame(mDefendCloneIconFrame, mEnemyColor);
            }
            else
            {
                SetIconFrame(mAttackIconFrame, mEnemyColor);
                SetIconFrame(mDefendIconFrame, mAllyColor);
                SetIconFrame(mDefendCloneIconFrame, mAllyColor);
            }
        }

        // Head frames and country flags are set for both sides on every notice, including ids of
        // zero or less whose containers were hidden above.
        SetCharHeadFrame(mAttackHeadFrame, attackId);
        SetCharHeadFrame(mDefendHeadFrame, defendId);
        SetCharHeadFrame(mDefendCloneHeadFrame, defendId);

        SetCharCountryFlag(mAttackCountryIcon, attackId);
        SetCharCountryFlag(mDefendCountryIcon, defendId);
        SetCharCountryFlag(mDefendCloneCountryIcon, defendId);

        // An empty string leaves the previous text and icon layout untouched. Otherwise the text
        // is set, with color markup removed in observer mode, and SetIconPosition repositions both
        // icon containers around the label.
        if (content != string.Empty)
        {
            if (TSingleton<LevelInfoManager>.GetInstance().m_bObserverMode)
            {
                content = UIHelper.RemoveNGUIColorSymbol(content);
            }
            SetContent(mContent, content);

            SetIconPosition(mContent, mAttackObj, mDefendObj);
        }
    }

    /// <summary>
    /// DEFAULT notices play the default clip; the decisive-fail notice passes 0.5 instead of 1.0 as
    /// the last argument. Monster-kill notices play the kill clip only when the defender is a
    /// positive id that BattleNoticeMgr does not report as a building. A building, or a missing
    /// defender, falls back to the default clip. Nothing plays when noticeAnimation is null.
    /// </summary>
    private void PlayNoticeAnimation(BattleNoticeContent content)
    {
        if (content.type == BattleNoticeDefine.TypeDefine.DEFAULT)
        {
            if (noticeAnimation != null)
            {
                if (content.noticeID == (int)BattleNoticeDefine.NoticeID.NOTICE_ID_DECEISVE_FAIL)
                {
                    UIAnimationHelper.Instance.PlayAnimation(noticeAnimation, mDefaultAnim, true, 0.5f);
                }
                else
                {
                    UIAnimationHelper.Instance.PlayAnimation(noticeAnimation, mDefaultAnim, true, 1.0f);
                }
            }
        }
        else if (content.type == BattleNoticeDefine.TypeDefine.NOTICE_TYPE_MONSTER_KILL)
        {
            if (content.defendID > 0 && !TSingleton<BattleNoticeMgr>.GetInstance().IsBuild(content.defendID))
            {
                if (null != noticeAnimation)
                {
                    UIAnimationHelper.Instance.PlayAnimation(noticeAnimation, mKillAnim, true, 1.0f);
                }
            }
            else
            {
                if (null != noticeAnimation)
                {
                    UIAnimationHelper.Instance.PlayAnimation(noticeAnimation, mDefaultAnim, true, 1.0f);
                }
            }
        }
    }

    /// <summary>
    /// The notice id is cast straight to the NoticeID enum, so an int with no matching member
    /// reaches the default case and stays silent. Several notices pick a different sound id in the
    /// human-battle map mode than in other modes. For example, first blood plays 4018 in that mode
    /// and 4006 elsewhere.
    /// </summary>
    private void PlayNoticeAudio(BattleNoticeContent content)
    {

        BattleNoticeDefine.NoticeID nID = (BattleNoticeDefine.NoticeID)(content.noticeID);
        int audioId = 0;
        switch (nID)
        {
            // Building-destroyed notices for either side are kept silent by an explicit zero.
            case BattleNoticeDefine.NoticeID.NOTICE_ID_BUILD_SELF_GET_DESTOR:
            case BattleNoticeDefine.NoticeID.NOTICE_ID_BUILD_ENEMY_GET_DESTOR:
                audioId = 0;
                break;
            case BattleNoticeDefine.NoticeID.NOTICE_SELF_ID_DOUBLE_KILLING:
                audioId = 4009;
                break;
            case BattleNoticeDefine.NoticeID.NOTICE_SELF_ID_MULTI_KILL:
                audioId = 4010;
                break;
            case BattleNoticeDefine.NoticeID.NOTICE_SELF_ID_MEGA_KILL:
                audioId = 4016;
                break;
            case BattleNoticeDefine.NoticeID.NOTICE_SELF_ID_ULTRA_KILL:
                audioId = 4012;
                break;
            case BattleNoticeDefine.NoticeID.NOTICE_SELF_ID_LUDICROUS_KILL:
                audioId = 4013;
                break;
            case BattleNoticeDefine.NoticeID.NOTICE_SELF_ID_MONSTER_KILL:
                audioId = 4014;
                break;
            case BattleNoticeDefine.NoticeID.NOTICE_SELF_ID_HOLY_SHIT:
                audioId = 4017;
                break;
            case BattleNoticeDefine.NoticeID.NOTICE_SELF_ID_FIRST_BLOOD:
                if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.EM_HUMAN_BATTLE)
                {
                    audioId = 4018;
                }
                else
                {
                    audioId = 4006;
                }
                break;
            case BattleNoticeDefine.NoticeID.SELF_SPELL_DEAD_HERO:
                if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.EM_HUMAN_BATTLE)
                {
                    audioId = 4019;
                }
                else
                {
                    audioId = 4007;
                }
                break;
            case BattleNoticeDefine.NoticeID.NOTICE_ID_BUILD_SELF_SELF:
                if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.EM_HUMAN_BATTLE)
                {
                    audioId = 4020;
                }
                else
                {
                    audioId = 4008;
                }
                break;

            case BattleNoticeDefine.NoticeID.NOTICE_ID_BUILD_ENEMY_ENEMY:
                if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.EM_HUMAN_BATTLE)
                {
                    audioId = 3801;
                }
                else
                {
                    audioId = 4000;
                }
                break;

            case BattleNoticeDefine.NoticeID.SELF_KILL_BUILD:
                if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.EM_HUMAN_BATTLE)
                {
                    audioId = 3804;
                }
                else
                {
                    audioId = 3999;
                }
                break;
 
            default:
                break;
        }

        // Zero means no sound, so only ids greater than zero reach the AudioController.
        if (audioId > 0)
        {
            TSingleton<AudioController>.GetInstance().PlayAudio(audioId);
        }
    }
    /// <summary>
    /// Only the two head-frame texture references are cleared here; the other widget fields keep
    /// their references until the object is gone.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();
        mAttackHeadFrame = null;
        mDefendCloneHeadFrame = null;
    }
    #endregion Unity Methods
}
