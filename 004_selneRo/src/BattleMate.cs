/*
 * Drives one teammate's portrait widget in the battle UI. InitInfo matches a CombatCharInfo to a
 * live DynamicCharactor on the player's team. InitCommpoment then fills the icon and bars, and
 * AddListener subscribes to HP, energy or magic, the relive countdown, alive state, one skill's
 * level and cooldown, chat signs and battle end. A press hands the joystick off, and a 0.2-second
 * hold counted in Update locks the target onto the teammate; release or drag end returns the lock
 * to the main hero. A chat message from that teammate shows one sign icon for four seconds.
 */
#region using

using System;
using UnityEngine;
using selneRo.GameLogic.Helper;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.GameLogic.UILogic.BattleLogic;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.UIScript;
using evvaRa.Charactor;
using galvaTra.Charactor;
using cybeZo;
using static evvaRa.Charactor.CharactorDataDefine;

#endregion
public class BattleMate : MonoBehaviour
{


    /// <summary>
    /// Seconds a chat sign stays visible. Update compares it with addTime, which sums
    /// Time.deltaTime, and then RestData hides the icons.
    /// </summary>
    private const int showSignTime = 4;

    #region public field

    #endregion

    #region private field

    private UISprite HPSprite;
    private UISprite MpSprite;
    private UISprite heroIcon;
    private UILabel CDTime;
    private GameObject objCDBg;
    private GameObject largeSkill;
    /// <summary>
    /// Sign icons indexed by message id minus one. SetSignIcon shows one and hides the rest;
    /// RestData hides all of them.
    /// </summary>
    private GameObject[] objIcon;
    /// <summary>
    /// Returned by the voice manager's mic callback when its user id matches this teammate's
    /// charId.
    /// </summary>
    private UISprite mMicStatusIcon;

    //是否主角 
    private bool isMainActorFocus = true;

    //记录按钮按照的真实时间
    private float pressTime;
    /// <summary>
    /// True from press until release or until the hold lock fires. Update adds frame time to
    /// pressTime only while it is set.
    /// </summary>
    private bool canAddPressTime;
    /// <summary>
    /// Static, so one value is shared by every BattleMate. ButtonOver acts only while a press has
    /// set it.
    /// </summary>
    private static bool isButtonPress = false;

    private BattleMateVoice matevoice;

    //队友角色
    private DynamicCharactor m_actor = null;

    //主角色
    private DynamicCharactor mainHeroActor = null;


    //技能
    private HeroSkillModel mCurSkillModel;
    /// <summary>
    /// Created in skillShow with OnSkillCDTimeChange as its callback, and disposed in
    /// RemovetListener.
    /// </summary>
    private SkillCDListener mCachedSkillCDListener;

    /// <summary>
    /// Set only when InitInfo receives a charInfo with a non-null combatHero.
    /// </summary>
    private CombatCharInfo mcharInfo;

    /// <summary>
    /// True while the teammate is dead. It allows the relive countdown text and blocks energy and
    /// magic updates from refilling the bar.
    /// </summary>
    private bool bShowMyHeroReliveCD = false;

    #endregion

    /// <summary>
    /// Set by _OnBattleEnd. After that, press, drag and hold handling do nothing.
    /// </summary>
    private bool isBattleEnd;

    private bool isShowSign;
    private float addTime;

    #region cycle

    // Use this for initialization

    private void Awake()
    {
        // Copies the widget references from the XDataBattleMate on the same object. Without that
        // component, every reference stays null.
        XDataBattleMate data = GetComponent<XDataBattleMate>();
        if (data != null)
        {
            HPSprite = data.HPSprite;
            MpSprite = data.MpSprite;
            heroIcon = data.heroIcon;
            CDTime = data.CDTime;
            objCDBg = data.objCDBg;
            largeSkill = data.largeSkill;
            mMicStatusIcon = data.micStatusIcon;
            // Copies element by element into a new array, so objIcon is a separate array instance
            // from the data component's.
            objIcon = new GameObject[data.objIcon.Length];
            for (int i = 0; i < data.objIcon.Length; i++)
            {
                objIcon[i] = data.objIcon[i];
            }            
        }

    }

	// Use this for initialization
    public void InitInfo(CombatCharInfo charInfo)
    {

        // Cleared first. If charInfo is incomplete or no match is found, m_actor stays null and no
        // components or listeners are set up.
        m_actor = null;
        if (charInfo == null || charInfo.combatHero == null)
        {
            return;
        }

        mcharInfo = charInfo;


        // Scans player tags 0 through 9, resolving each to an instance id and then to a
        // DynamicCharactor. The first whose RoleID equals hero_id and whose TeamID is the player's
        // team is bound, so an enemy playing the same hero is skipped.
        for (int i = 0; i < 10; i++)
        {
            PlayerTag tag = (PlayerTag) i;
            DynamicCharactor actor =
                DynamicCharactorMgr.GetInstance().FindCharactor(TSingleton<LevelInfoManager>.GetInstance()
                    .GetPlayerInstanceIDByTag(tag));
            if (actor != null && actor.staticData != null)
            {
                if (charInfo.combatHero.hero_id == actor.staticData.RoleID &&
                    actor.TeamID == LevelInfoManager.GetInstance().PlayerTeamID)
                {
                    m_actor = actor;
                    break;
                }
            }
        }

        if (m_actor == null || m_actor.staticData == null)
        {
            return;
        }
        InitCommpoment();

    }

    private void InitCommpoment()
    {
        // Press, drag-over and drag-end are hooked on this widget's own GameObject.
        UIEventListener.Get(gameObject).onPress = ButtonPress;
        UIEventListener.Get(gameObject).onDragOver = ButtonOver;
        UIEventListener.Get(gameObject).onDragEnd = ButtonEnd;
        // Hides all sign icons before any chat message arrives.
        RestData();
        mainHeroActor =
            DynamicCharactorMgr.GetInstance()
                .FindCharactor(TSingleton<LevelInfoManager>.GetInstance().GetMainHeroID());
        if (mcharInfo != null && heroIcon)
        {
            // Loads the dynamic battle atlas only when the sprite has none yet; the icon name then
            // comes from the combat info.
            if (heroIcon.atlas == null)
                heroIcon.atlas = TSingleton<DynamicAtlas>.GetInstance().GetAtlas(UIPrefabManager.UIDefine["BattleDynamicAtlas"]);
            heroIcon.spriteName = BattleInfoHelper.GetHeroIconByCombatCharInfo(mcharInfo);
        }

        largeSkill.SetActive(false);
        // The teammate's skill model at index 2 controls the largeSkill object through skillShow
        // and OnSkillCDTimeChange.
        mCurSkillModel = m_actor.GetSkillModelByIndex(2);
        skillShow();
        // A teammate already dead at setup gets empty bars and the relive flag, so the ReliveCD
        // listener added later writes its seconds into CDTime.
        if (m_actor.Alive.Value == false)
        {
            if (HPSprite != null) HPSprite.fillAmount = 0.0f;
            if (MpSprite != null)
            {
                MpSprite.fillAmount = 0.0f;
            }
            bShowMyHeroReliveCD = true;
        }
        else
        {
            if (objCDBg != null)
                objCDBg.SetActive(false);
            if(CDTime)
                CDTime.text = string.Empty;
            bShowMyHeroReliveCD = false;
            // Starting fill depends on consume type: energy starts empty, magic starts full and
            // none stays empty. The listeners from AddListener then track live values.
            if (MpSprite != null)
            {
                if (m_actor.staticData.ConsumeType == EACTORCONSUMTYPE.EACT_ENERGY)
                {
                    MpSprite.color = new Color(254/255.0f,541/255.0f,40/255.0f );
                    MpSprite.fillAmount = 0.0f;
                }
                else if (m_actor.staticData.ConsumeType == EACTORCONSUMTYPE.EACT_MAGIC)
                {
                    MpSprite.color = new Color(37/255.0f, 216 / 255.0f, 254 / 255.0f);
                    MpSprite.fillAmount = 1.0f;
                }
                else if (m_actor.staticData.ConsumeType == EACTORCONSUMTYPE.EACT_NONE)
                {
                    MpSprite.fillAmount = 0.0f;
                }
            }
        }

        //add event
        AddListener();
    }

    private void skillShow()
    {
        // OnNoitfyLevelChanged shows largeSkill the first time the level rises above zero.
        mCurSkillModel.level.AddListener(OnNoitfyLevelChanged);
        // A skill already learned shows largeSkill at once.
        if (mCurSkillModel.level.Value > 0 && largeSkill != null)
        {
            largeSkill.SetActive(true);
        }

        // 法术冷却
        mCachedSkillCDListener = new SkillCDListener(m_actor, mCurSkillModel, OnSkillCDTimeChange);
    }

    /// <summary>
    /// On drag end the lock returns to the main hero and the joystick keyed "0" is turned back on.
    /// </summary>
    private void ButtonEnd(GameObject go)
    {
        if (isBattleEnd) return;
        if (mainHeroActor != null)
        {
            LevelEventManager.GetInstance()
                    .RaiseEvent(LevelEventDefine.LE_JionlstickGruad_LockTarget, mainHeroActor, null);
        }
        if (EasyJoystickNGUI.Instance("0") != null)
        {
            EasyJoystickNGUI.Instance("0").isActivated = true;
        }
    }

    /// <summary>
    /// Dragging over the widget during a press locks onto the teammate at once, without waiting for
    /// the 0.2-second hold, and turns the joystick off.
    /// </summary>
    private void ButtonOver(GameObject go)
    {
        if (!isButtonPress || isBattleEnd)
        {
            return;
        }

        if (m_actor != null)
        {
            LevelEventManager.GetInstance()
                .RaiseEvent(LevelEventDefine.LE_JionlstickGruad_LockTarget, m_actor, null);
        }

        if (EasyJoystickNGUI.Instance("0") != null)
        {
            EasyJoystickNGUI.Instance("0").isActivated = false;
        }
    }

    /// <summary>
    /// The press state drives three fields. canAddPressTime starts or stops the hold timer,
    /// isMainActorFocus going false makes Update return the lock to the main hero, and
    /// isButtonPress lets ButtonOver act. The camera is set to LockToTarget on both press and
    /// release.
    /// </summary>
    private void ButtonPress(GameObject go, bool state)
    {
        if (isBattleEnd) return;

        canAddPressTime = state;
        isMainActorFocus = state;
        isButtonPress = state;
        if (EasyJoystickNGUI.Instance("0") != null)
        {
            EasyJoystickNGUI.Instance("0").isActivated = !state;
        }
        FreeMoveCameraController.Instance.ChangeCameraState(FreeMoveCameraController.CameraState.LockToTarget);
    }

    private void AddListener()
    {
        // Battle-end, HP, resource, relive and alive subscriptions are added only when the
        // teammate and its DynamicData exist. The chat listener below is added in every case.
        if (m_actor != null && m_actor.DynamicData != null)
        {
            TSingleton<LevelEventManager>.GetInstance()
                       .AddEventListener(LevelEventDefine.LE_BattleOver,
                                         this._OnBattleEnd
                                         );

            // Current and limit changes call the same handler, which rereads both values.
            m_actor.DynamicData.AddDataChangeListener((int)EACTORDATA.HERO_CURR_HP, updateBlood);
            m_actor.DynamicData.AddDataChangeListener((int)EACTORDATA.HERO_CURR_HP_LIMIT, updateBlood);
            // Only one resource pair is watched, chosen by consume type; EACT_NONE watches
            // neither.
            if (m_actor.staticData.ConsumeType == EACTORCONSUMTYPE.EACT_ENERGY)
            {
                m_actor.DynamicData.AddDataChangeListener((int)EACTORDATA.HERO_CURR_XP, updateXP);
                m_actor.DynamicData.AddDataChangeListener((int)EACTORDATA.HERO_CURR_XP_LIMIT, updateXP);
            }
            else if (m_actor.staticData.ConsumeType == EACTORCONSUMTYPE.EACT_MAGIC)
            {
                m_actor.DynamicData.AddDataChangeListener((int)EACTORDATA.HERO_CURR_MP, updateMagic);
                m_actor.DynamicData.AddDataChangeListener((int)EACTORDATA.HERO_CURR_MP_LIMIT, updateMagic);
            }

            m_actor.ReliveCD.AddListener(_ShowMyReliveCD);
            m_actor.Alive.AddListener(_OnMyHeroAliveState);
        }

        TSingleton<UILogicManager>.GetInstance()
        .AddEventListener(UILogicEventDefine.EUILogicEvent.CHATMESSAGE_RESULT,
                          NotifyBPChatMessageResult);

        // The mic callback is registered under the charId as a string. It returns mMicStatusIcon
        // only for the matching user id and null otherwise.
        if (Voice.VoiceMgr.HasInited && TSingleton<UserData>.GetInstance().YuYinOpen && mcharInfo != null)
        {
            Voice.VoiceMgr.GetInstance().RegisterMicEvent(mcharInfo.charId + string.Empty, delegate(string userid)
            {
                Debug.Log("VoiceMgr.OnItemMicEventCallback() userid" + userid);
                if (userid != null && mcharInfo != null && userid.Equals(mcharInfo.charId + string.Empty))
                {
                    return mMicStatusIcon;
                }
                return null;
            });
        }

    }

    /// <summary>
    /// Mirrors AddListener with the same handlers and the same consume-type branch. The skill
    /// cooldown listener is disposed here too.
    /// </summary>
    private void RemovetListener()
    {
        if (m_actor != null && m_actor.DynamicData != null)
        {
            TSingleton<LevelEventManager>.GetInstance()
                        .RemoveEventListener(LevelEventDefine.LE_BattleOver,
                                          this._OnBattleEnd
                                          );
            m_actor.DynamicData.RemoveDataChangeListener((int)EACTORDATA.HERO_CURR_HP, updateBlood);
            m_actor.DynamicData.RemoveDataChangeListener((int)EACTORDATA.HERO_CURR_HP_LIMIT, updateBlood);
            if (m_actor.staticData.ConsumeType == EACTORCONSUMTYPE.EACT_ENERGY)
            {
                m_actor.DynamicData.RemoveDataChangeListener((int)EACTORDATA.HERO_CURR_XP, updateXP);
                m_actor.DynamicData.RemoveDataChangeListener((int)EACTORDATA.HERO_CURR_XP_LIMIT, updateXP);
            }
            else if (m_actor.staticData.ConsumeType == EACTORCONSUMTYPE.EACT_MAGIC)
            {
                m_actor.DynamicData.RemoveDataChangeListener((int)EACTORDATA.HERO_CURR_MP, updateMagic);
                m_actor.DynamicData.RemoveDataChangeListener((int)EACTORDATA.HERO_CURR_MP_LIMIT, updateMagic);
            }

            m_actor.ReliveCD.RemoveListener(_ShowMyReliveCD);
            m_actor.Alive.RemoveListener(_OnMyHeroAliveState);
            if (mCachedSkillCDListener != null)
                mCachedSkillCDListener.Dispose();
        }
        TSingleton<UILogicManager>.GetInstance()
        .RemoveEventListener(UILogicEventDefine.EUILogicEvent.CHATMESSAGE_RESULT,
                          NotifyBPChatMessageResult);
    }

    private void updateBlood(int cur, int last)
    {
        // Ignores the callback arguments and reads current HP and the limit from DynamicData. If
        // either read fails, the bar is left unchanged.
        if (m_actor == null || m_actor.DynamicData == null)
        {
            return;
        }
        int curHP = 0;
        if (!m_actor.DynamicData.GetValue((int)EACTORDATA.HERO_CURR_HP, out curHP)) 
            return;
        int maxHP = 0;
        if (!m_actor.DynamicData.GetValue((int)EACTORDATA.HERO_CURR_HP_LIMIT, out maxHP)) 
            return;
        // A limit of zero or less becomes 1 to keep the ratio finite. For example, 300 of 1200 HP
        // gives a fillAmount of 0.25.
        if (maxHP <= 0)
            maxHP = 1;
        if (HPSprite != null)
        {
            HPSprite.fillAmount = 1.0f * curHP / maxHP;
        }
    }

    private void updateXP(int cur, int last)
    {
        // Same pattern as updateBlood, applied to energy.
        if (m_actor == null || m_actor.DynamicData == null || MpSprite == null)
        {
            return;
        }
        int curEP = 0;
        if (!m_actor.DynamicData.GetValue((int)EACTORDATA.HERO_CURR_XP, out curEP)) 
            return;
        int maxEP = 0;
        if (!m_actor.DynamicData.GetValue((int)EACTORDATA.HERO_CURR_XP_LIMIT, out maxEP)) 
            return;
        if (maxEP <= 0)
            maxEP = 1;
        // Skipped while the relive flag is set, so a dead teammate's bar stays empty.
        if (MpSprite != null && bShowMyHeroReliveCD == false)
        {
            MpSprite.fillAmount = 1.0f * curEP / maxEP;
        }
    }

    private void updateMagic(int cur, int last)
    {
        // Magic version of the same read. For example, 50 of 200 MP fills the bar to 0.25.
        if (m_actor == null || m_actor.DynamicData == null || MpSprite == null)
        {
            return;
        }
        int curMP = 0;
        if (!m_actor.DynamicData.GetValue((int)EACTORDATA.HERO_CURR_MP, out curMP)) 
            return;
        int maxMP = 0;
        if (!m_actor.DynamicData.GetValue((int)EACTORDATA.HERO_CURR_MP_LIMIT, out maxMP)) 
            return;
        if (maxMP <= 0)
            maxMP = 1;
        if (MpSprite != null && bShowMyHeroReliveCD == false)
        {
            MpSprite.fillAmount = 1.0f * curMP / maxMP;
        }
    }

    /// <summary>
    /// 显示复活CD
    /// </summary>
    /// <param name="cur"></param>
    /// <param name="last"></param>
    private void _ShowMyReliveCD(int cur, int last)
    {
        // Writes the countdown only while the teammate is dead and the value is zero or more.
        if (cur>=0 && bShowMyHeroReliveCD && CDTime != null)
        {
            CDTime.text = cur.ToString();
        }
    }

    /// <summary>
    /// 复活CD结束
    /// </summary>
    /// <param name="cur"></param>
    /// <param name="last"></param>
    private void _OnMyHeroAliveState(bool cur, bool last)
    {
        // The flag is the inverse of alive, so revival lets energy and magic updates write the bar
        // again.
        bShowMyHeroReliveCD = !cur;
        if (cur == true)
        {
            // On revival the countdown is cleared and the bar returns to its consume-type starting
            // fill, as in InitCommpoment. This runs only when both CDTime and MpSprite exist.
            if (CDTime != null && MpSprite != null)
            {
                CDTime.text = string.Empty;
                
                if (objCDBg != null)
                    objCDBg.SetActive(false);
                if (m_actor.staticData.ConsumeType == EACTORCONSUMTYPE.EACT_ENERGY)
                {
                    MpSprite.fillAmount = 0.0f;
                }
                else if (m_actor.staticData.ConsumeType == EACTORCONSUMTYPE.EACT_MAGIC)
                {
                    MpSprite.fillAmount = 1.0f;
                }
                else if (m_actor.staticData.ConsumeType == EACTORCONSUMTYPE.EACT_NONE)
                {
                    MpSprite.fillAmount = 0.0f;
                }
            }
        }
        else
        {
            // On death the countdown background is shown and both bars are emptied.
            if (objCDBg != null)
                    objCDBg.SetActive(true);
            if (HPSprite != null)
                HPSprite.fillAmount = 0.0f;
            if (MpSprite != null)
            {

                MpSprite.fillAmount = 0.0f;
            }
        }
    }

    private void OnNoitfyLevelChanged(int cur, int last)
    {
        if (cur > 0)
        {
            if (largeSkill != null)
            {
                largeSkill.SetActive(true);
            }
            // The listener removes itself, so later level changes no longer touch largeSkill.
            mCurSkillModel.level.RemoveListener(OnNoitfyLevelChanged);
        }

    }

    protected void OnSkillCDTimeChange(float curCDTime, float totalCDTime)
    {
        if (mCurSkillModel == null)
        {
            return;
        }
        // largeSkill hides during cooldown only when IsCanCancel is false and CurReleaseTime is
        // below 1. It shows again once the cooldown reaches zero. In other cooldown states it is
        // left as it is.
        if (curCDTime > 0 && mCurSkillModel.IsCanCancel.Value == false && mCurSkillModel.CurReleaseTime.Value < 1)
        {
            if (largeSkill != null)
            {
                largeSkill.SetActive(false);
            }
        }
        else if(curCDTime<=0)
        {
            if (largeSkill != null)
            {
                largeSkill.SetActive(true);
            }
        }
    }

    void _OnBattleEnd(object raiser, EventArgs e)
    {
        // Stops further press handling and hides the whole widget.
        isBattleEnd = true;
        pressTime = 0;
        gameObject.SetActive(false);
    }

    private void Update()
    {
        // Hold timer. With 0.05-second frames, pressTime reaches 0.2 on the fourth frame, the
        // teammate lock fires below, and canAddPressTime is cleared, so the timer stops even while
        // the button is held.
        if (canAddPressTime)
        {
            if (!isBattleEnd)
            {
                pressTime += Time.deltaTime;
            }
        }
        else
        {
            // After a release, isMainActorFocus is false for one frame: the timer is reset, the
            // lock returns to the main hero, and the flag is set back to true.
            if(!isMainActorFocus)
            {
                pressTime = 0;
                if (mainHeroActor != null)
                {
                    LevelEventManager.GetInstance()
                            .RaiseEvent(LevelEventDefine.LE_JionlstickGruad_LockTarget, mainHeroActor, null);
                }
                isMainActorFocus = true;
            }
        }

        if (pressTime >= 0.2f)
        {
            pressTime = 0;
            if (m_actor != null)
            {
                LevelEventManager.GetInstance()
                    .RaiseEvent(LevelEventDefine.LE_JionlstickGruad_LockTarget, m_actor, null);
            }
            canAddPressTime = false;
        }

        // Sign timer. After showSignTime seconds, RestData hides the icons and resets both addTime
        // and isShowSign.
        if (isShowSign)
        {
            addTime += Time.deltaTime;
            if (addTime >= showSignTime)
            {
                RestData();
            }
        }
        else
        {
            addTime = 0;
        }
    }

    void OnDestroy()
    {
        RemovetListener();
        m_actor = null;
        mainHeroActor = null;
    }

    private void NotifyBPChatMessageResult(object param)
    {
        // Every BattleMate receives each chat result.
        ChatMessageParam result = (ChatMessageParam)param;
        
        //通过发消息人的roleID找到对应的DynamicCharactor
        CombatCharInfo combatCharInfo = TSingleton<CombatDataRemoteManager>.GetInstance().GetCombatChar(result.charID);

        if (combatCharInfo == null||(m_actor == null)||(combatCharInfo.combatHero==null)|| (m_actor.staticData == null))
        {
            return;
        }

        // Only the widget whose bound teammate has the sender's hero_id on the player's team shows
        // the sign.
        if (combatCharInfo.combatHero.hero_id == m_actor.staticData.RoleID && m_actor.TeamID == LevelInfoManager.GetInstance().PlayerTeamID)
        {

            SetSignIcon((TermWordType)result.messageID);
        }
    }

    private void SetSignIcon( TermWordType type)
    {
        // Message ids start at 1 for the first icon; for example, messageID 3 selects objIcon[2].
        int tempType = (int)type-1;

        // Shows only the chosen icon, hides the rest and starts the sign timer. An unset slot
        // leaves the current icons as they are.
        if (objIcon[tempType] != null)
        {
            for (int i = 0; i < objIcon.Length; i++)
            {
                if (i != tempType)
                {
                    objIcon[i].SetActive(false);
                }
                else
                {
                    objIcon[i].SetActive(true);
                }
            }
            isShowSign = true;
        }
        
    }

    /// <summary>
    /// Also called from InitCommpoment and when the sign timer expires.
    /// </summary>
    private void RestData()
    {
        addTime = 0;
        isShowSign = false;
        for (int i = 0; i < objIcon.Length;i++ )
        {
            if(objIcon[i])
                objIcon[i].SetActive(false);
        }
    }

    #endregion
}
