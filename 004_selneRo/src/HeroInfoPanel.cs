/*
 * Shows an info panel for the level's main hero: portrait, name, kill, death, assist and
 * soldier-kill scores, resource bars and combat attributes. Awake copies label references from a
 * sibling XDataHeroInfoPanel, and Show then finds the main hero and subscribes to the battle-start
 * signal and the actor-attribute-list level event. Each attribute event walks the hero's attribute
 * list: combat stats go straight to labels, while HP, MP, XP and penetration values are cached in
 * fields and formatted afterwards by SetHeroInfo. A battle-start change binds a HeroScoreListener
 * whose callbacks write the score labels. Hide, a click on the container, or Escape on platforms
 * that support the back key unsubscribes everything and deactivates the panel.
 */
using UnityEngine;
using cybeZo;
using galvaTra.Charactor;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameLogic.UILogic.BattleLogic;
using selneRo.Project.UIScript;
using System;
using evvaRa.Charactor;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using EACTORDATA = evvaRa.Charactor.CharactorDataDefine.EACTORDATA;
using EACTORCONSUMTYPE = evvaRa.Charactor.CharactorDataDefine.EACTORCONSUMTYPE;
using static evvaRa.Charactor.CharactorDataDefine;

/// <summary>
/// Every label write below is null-guarded, so a prefab without XDataHeroInfoPanel or with some
/// labels unassigned still runs, leaving those rows untouched.
/// </summary>
public class HeroInfoPanel : MonoBehaviour
{
    //Headshot pictures
    private UISprite heroIconTexture;
    private UILabel heroNameLabel;

    //Hero scores
    private UILabel killHeroLabel;
    private UILabel heroDeathLabel;
    private UILabel helpKillLabel;
    private UILabel killSoldierLabel;

    //Base attributes
    private UILabel heroHPNumLabel;
    private UILabel heroHPRegenNumLabel;
    private UILabel heroMPNameLabel;
    private UILabel heroMPNumLabel;
    private UILabel heroMPRegenNameLabel;
    private UILabel heroMPRegenNumLabel;

    //Battle attributes
    private UILabel heroADNumLabel;
    private UILabel heroAPNumLabel;
    private UILabel heroArmorNumLabel;
    private UILabel heroSpellBlockNumLabel;
    private UILabel heroATKSpeedNumLabel;
    private UILabel heroMoveSpeedNumLabel;
    private UILabel heroHSNumLabel;
    private UILabel heroSVNumLabel;
    private UILabel heroCDNumLabel;
    private UILabel heroToughNumLabel;
    private UILabel heroCRINumLabel;
    private UILabel heroArmorPenNumLabel;
    private UILabel heroMagicPenNumLabel;

    //Other
    private UILabel heroATKDisNumLabel;

    //Container button
    private GameObject infoButton;

    /// <summary>
    /// Main hero resolved in InitComponent; stays null if the level has no matching actor, in which
    /// case the attribute and battle-start handlers return early.
    /// </summary>
    DynamicCharactor m_actor = null;
    /// <summary>
    /// Only one score listener is held at a time; _SetHero clears the previous one before replacing
    /// it, and _ClearListener releases it on hide or destroy.
    /// </summary>
    private HeroScoreListener _curHeroListener = null;

    /// <summary>
    /// Cached values filled by SetAttributeInfo and read by SetHeroInfo and its helpers; they are
    /// zero until the first attribute event arrives.
    /// </summary>
    int heroHP = 0;
    int heroMaxHP = 0;
    int heroRegenHP = 0;

    int heroMP = 0;
    int heroMaxMP = 0;
    int heroRegenMP = 0;

    int heroXP = 0;
    int heroMaxXP = 0;
    int heroRegenXP = 0;

    int armorPen = 0; //护甲穿透
    int armorPenRat = 0; //护甲穿透百分比
    int magicPen = 0; //法术穿透
    int magicPenRat = 0; //法术穿透百分比

    /// <summary>
    /// Runs before Show can be called, so the label fields are set by the time any handler writes
    /// to them. If the component is missing, every label stays null.
    /// </summary>
    void Awake()
    {
        XDataHeroInfoPanel heroInfoPanel = this.GetComponent<XDataHeroInfoPanel>();
        if (heroInfoPanel != null)
        {
            heroIconTexture = heroInfoPanel.heroIconTexture;
            heroNameLabel = heroInfoPanel.heroNameLabel;
            killHeroLabel = heroInfoPanel.killHeroLabel;
            heroDeathLabel = heroInfoPanel.heroDeathLabel;
            helpKillLabel = heroInfoPanel.helpKillLabel;
            killSoldierLabel = heroInfoPanel.killSoldierLabel;

            heroHPNumLabel = heroInfoPanel.heroHPNumLabel;
            heroHPRegenNumLabel = heroInfoPanel.heroHPRegenNumLabel;
            heroMPNameLabel = heroInfoPanel.heroMPNameLabel;
            heroMPNumLabel = heroInfoPanel.heroMPNumLabel;
            heroMPRegenNameLabel = heroInfoPanel.heroMPRegenNameLabel;
            heroMPRegenNumLabel = heroInfoPanel.heroMPRegenNumLabel;

            heroADNumLabel = heroInfoPanel.heroADNumLabel;
            heroAPNumLabel = heroInfoPanel.heroAPNumLabel;
            heroArmorNumLabel = heroInfoPanel.heroArmorNumLabel;
            heroSpellBlockNumLabel = heroInfoPanel.heroSpellBlockNumLabel;
            heroATKSpeedNumLabel = heroInfoPanel.heroATKSpeedNumLabel;
            heroMoveSpeedNumLabel = heroInfoPanel.heroMoveSpeedNumLabel;
            heroHSNumLabel = heroInfoPanel.heroHSNumLabel;
            heroSVNumLabel = heroInfoPanel.heroSVNumLabel;
            heroCDNumLabel = heroInfoPanel.heroCDNumLabel;
            heroToughNumLabel = heroInfoPanel.heroToughNumLabel;
            heroCRINumLabel = heroInfoPanel.heroCRINumLabel;
            heroArmorPenNumLabel = heroInfoPanel.heroArmorPenNumLabel;
            heroMagicPenNumLabel = heroInfoPanel.heroMagicPenNumLabel;

            heroATKDisNumLabel = heroInfoPanel.heroATKDisNumLabel;
        }
    }

    /// <summary>
    /// Registers this instance for back-key handling before activating; Hide undoes the
    /// registration with ResetKeyCheck using the same instance id and name.
    /// </summary>
    public void Show()
    {
        ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
        gameObject.SetActive(true);
        InitComponent();
    }

    /// <summary>
    /// Looks up the main hero by id, then fetches its combat record by team and role to fill the
    /// portrait and name. If no hero is found it returns before AddListener, so no events are
    /// subscribed for that showing.
    /// </summary>
    void InitComponent()
    {
        m_actor = DynamicCharactorMgr.GetInstance().FindCharactor(selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager.GetInstance().GetMainHeroID());
        if (m_actor == null)
            return;

        CombatCharInfo combatCharInfo = TSingleton<CombatDataRemoteManager>.GetInstance().GetComBatCharByHero(m_actor.TeamID, m_actor.staticData.RoleID);

        // Subscribed here rather than in Awake, so events only reach the panel while it is shown;
        // RemoveListener in Hide and OnDestroy is the counterpart.
        AddListener();

        infoButton = transform.FindChild("Container").gameObject;
        if (infoButton != null)
        {
            UIEventListener.Get(infoButton).onClick = InfoButtonClick;
        }

        // The atlas is only assigned when the sprite has none, so a prefab-set atlas is kept; the
        // sprite name comes from the combat record.
        if (combatCharInfo != null && heroIconTexture)
        {
            if (heroIconTexture.atlas == null)
            {
                heroIconTexture.atlas = TSingleton<DynamicAtlas>.GetInstance().GetAtlas(UIPrefabManager.UIDefine["BattleDynamicAtlas"]);
            }
            heroIconTexture.spriteName = BattleInfoHelper.GetHeroIconByCombatCharInfo(combatCharInfo);
        }

        if (heroNameLabel != null && combatCharInfo != null)
            heroNameLabel.text = combatCharInfo.charName;
    }

    /// <summary>
    /// Formats the cached fields after a full pass over the attribute list, so the current and max
    /// pairs are shown together. Expects m_actor to be non-null, which its only caller checks.
    /// </summary>
    void SetHeroInfo()
    {
        //Set Base attribute values
        if (heroHPNumLabel != null)
        {
            heroHPNumLabel.text = string.Format("{0} /{1}", heroHP, heroMaxHP);
        }
        if (heroHPRegenNumLabel != null)
        {
            // Format "0.0" on an int always shows one zero decimal, e.g. heroRegenHP 12 gives
            // "12.0 /5" followed by localized string 743.
            heroHPRegenNumLabel.text = string.Format("{0} /5{1}", heroRegenHP.ToString("0.0"), UIHelper.getString(743));
        }

        // The consume type picks which variant fills the shared MP rows; a type other than these
        // three leaves those rows as they were.
        if (m_actor.staticData.ConsumeType == EACTORCONSUMTYPE.EACT_ENERGY) //怒气
        {
            SetXP();
        }
        else if (m_actor.staticData.ConsumeType == EACTORCONSUMTYPE.EACT_MAGICS) //魔法
        {
            SetMagic();
        }
        else if (m_actor.staticData.ConsumeType == EACTORCONSUMTYPE.EACT_NONE)
        {
            SetNoneMP();
        }

        // Penetration is shown as flat value and ratio, e.g. 10 and 15 give "10 | 15%".
        if (heroArmorPenNumLabel)
            heroArmorPenNumLabel.text = string.Format("{0} | {1}%", armorPen, armorPenRat);
        if (heroMagicPenNumLabel)
            heroMagicPenNumLabel.text = string.Format("{0} | {1}%", magicPen, magicPenRat);
    }

    /// <summary>
    /// Mana variant: re-activates all four MP rows, because SetXP or SetNoneMP may have hidden them
    /// on an earlier update, then relabels them with localized strings 3541 and 3542.
    /// </summary>
    void SetMagic()
    {
        if (heroMPRegenNameLabel != null)
        {
            heroMPRegenNameLabel.gameObject.SetActive(true);
            heroMPRegenNameLabel.text = UIHelper.getString(3541);
        }
        if (heroMPRegenNumLabel != null)
        {
            heroMPRegenNumLabel.gameObject.SetActive(true);
        }

        if (heroMPNameLabel != null)
        {
            heroMPNameLabel.gameObject.SetActive(true);
            heroMPNameLabel.text = UIHelper.getString(3542);
        }
        if (heroMPNumLabel != null)
        {
            heroMPNumLabel.gameObject.SetActive(true);
        }
        if (heroMPNumLabel != null)
        {
            heroMPNumLabel.text = string.Format("{0} /{1}", heroMP, heroMaxMP);
        }
        if (heroMPRegenNumLabel != null)
        {
            heroMPRegenNumLabel.text = string.Format("{0} /5{1}", heroRegenMP, UIHelper.getString(743));
        }
    }

    /// <summary>
    /// Energy variant reuses the MP rows with XP values and labels 3539 and 3540. Whether the regen
    /// row shows depends on the actor's auto-regenerate flag.
    /// </summary>
    void SetXP()
    {
        //Xp消耗的特殊性
        if (heroMPRegenNameLabel != null)
        {
            heroMPRegenNameLabel.gameObject.SetActive(true);
            heroMPRegenNameLabel.text = UIHelper.getString(3539);
        }
        if (heroMPRegenNumLabel != null)
        {
            heroMPRegenNumLabel.gameObject.SetActive(true);
        }
        if (heroMPNameLabel != null)
        {
            heroMPNameLabel.gameObject.SetActive(true);
            heroMPNameLabel.text = UIHelper.getString(3540);
        }
        if (heroMPNumLabel != null)
        {
            heroMPNumLabel.gameObject.SetActive(true);
        }
        if (heroMPNumLabel != null)
        {
            heroMPNumLabel.text = string.Format("{0} /{1}", heroXP, heroMaxXP);
        }

        int propType = 0;
        // If the flag cannot be read, the regen row stays active with whatever text it last had.
        if (!m_actor.DynamicData.GetValue((int)EACTORDATA.EACT_PARAM_AUTOREGENERATEFLAG, out propType))
        {
            return;
        }

        // A flag of 0 hides both regen labels; any other value shows the XP regen rate, e.g. 3
        // gives "3 /5" plus string 743.
        if (0 == propType) //怒气不自动回复
        {
            if (heroMPRegenNameLabel != null)
            {
                heroMPRegenNameLabel.gameObject.SetActive(false);
            }
            if (heroMPRegenNumLabel != null)
            {
                heroMPRegenNumLabel.gameObject.SetActive(false);
            }
        }
        else if (heroMPRegenNumLabel != null)
        {
            heroMPRegenNumLabel.text = string.Format("{0} /5{1}", heroRegenXP, UIHelper.getString(743));
        }
    }

    /// <summary>
    /// Actors with no resource hide all four MP rows; SetMagic or SetXP re-activate them if the
    /// consume type is different on a later update.
    /// </summary>
    void SetNoneMP()
    {
        if (heroMPRegenNameLabel != null)
        {
            heroMPRegenNameLabel.gameObject.SetActive(false);
        }
        if (heroMPRegenNumLabel != null)
        {
            heroMPRegenNumLabel.gameObject.SetActive(false);
        }
        if (heroMPNameLabel != null)
        {
            heroMPNameLabel.gameObject.SetActive(false);
        }
        if (heroMPNumLabel != null)
        {
            heroMPNumLabel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Handles one attribute entry using three independent switches on the id. The first two only
    /// cache values, which reach labels later through SetHeroInfo; the third writes the combat-stat
    /// labels immediately. An id matching no case is ignored.
    /// </summary>
    void SetAttributeInfo(ActorAttributeInfo attributeInfo)
    {
        switch ((EACTORDATA)attributeInfo.id)
        {
            //Xp
            case EACTORDATA.EACT_PARAM_CURXP:
                heroXP = attributeInfo.attributteNum;
                break;
            case EACTORDATA.EACT_PARAM_MAXXP:
                heroMaxXP = attributeInfo.attributteNum;
                break;
            case EACTORDATA.EACT_PARAM_XPREGENERATERATE:
                heroRegenXP = attributeInfo.attributteNum;
                break;
        }

        switch ((EACTORDATA)attributeInfo.id)
        {
            //Hp
            case EACTORDATA.EACT_PARAM_CURLIFE:
                heroHP = attributeInfo.attributteNum;
                break;
            case EACTORDATA.EACT_PARAM_MAXLIFE:
                heroMaxHP = attributeInfo.attributteNum;
                break;
            case EACTORDATA.EACT_PARAM_LIFEREGENERATERATE:
                heroRegenHP = attributeInfo.attributteNum;
                break;

            //Mp
            case EACTORDATA.EACT_PARAM_CURMAGIC:
                heroMP = attributeInfo.attributteNum;
                break;
            case EACTORDATA.EACT_PARAM_MAXMAGIC:
                heroMaxMP = attributeInfo.attributteNum;
                break;
            case EACTORDATA.EACT_PARAM_MAGICREGENERATERATE:
                heroRegenMP = attributeInfo.attributteNum;
                break;

            //护甲穿透
            case EACTORDATA.EACT_PARAM_ARMOR_PENETRATION:
                armorPen = attributeInfo.attributteNum;
                break;
            case EACTORDATA.EACT_PARAM_ARMOR_PENETRATION_RATIO:
                armorPenRat = attributeInfo.attributteNum;
                break;
            //法术穿透
            case EACTORDATA.EACT_PARAM_MAGIC_PENETRATION:
                magicPen = attributeInfo.attributteNum;
                break;
            case EACTORDATA.EACT_PARAM_MAGIC_PENETRATION_RATIO:
                magicPenRat = attributeInfo.attributteNum;
                break;
        }

        switch ((EACTORDATA)attributeInfo.id)
        {
            case EACTORDATA.EACT_PARAM_ATTACKPOWER: //物理攻击力
                if (heroADNumLabel != null)
                {
                    heroADNumLabel.text = attributeInfo.attributteNum.ToString();
                }
                break;
            case EACTORDATA.EACT_PARAM_MAGICATTACKPOWER: //法术攻击力
                if (heroAPNumLabel != null)
                {
                    heroAPNumLabel.text = attributeInfo.attributteNum.ToString();
                }
                break;
            case EACTORDATA.EACT_PARAM_ARMOR: //物理防御力
                if (heroArmorNumLabel != null)
                {
                    heroArmorNumLabel.text = attributeInfo.attributteNum.ToString();
                }
                break;
            case EACTORDATA.EACT_PARAM_MAGICARMOR: //法术防御力
                if (heroSpellBlockNumLabel != null)
                {
                    heroSpellBlockNumLabel.text = attributeInfo.attributteNum.ToString();
                }
                break;
            case EACTORDATA.EACT_PARAM_ATTACKSPEED: //攻击速度
                if (heroATKSpeedNumLabel != null)
                {
                    // Stored in thousandths: 1250 is shown as "1.25".
                    heroATKSpeedNumLabel.text = (attributeInfo.attributteNum / 1000.0f).ToString("0.00");
                }
                break;
            case EACTORDATA.EACT_PARAM_MOVESPEED: //移动速度
                if (heroMoveSpeedNumLabel != null)
                {
                    heroMoveSpeedNumLabel.text = attributeInfo.attributteNum.ToString();
                }
                break;
            case EACTORDATA.EACT_PARAM_AUTOAIDRATE: //吸血率
                if (heroHSNumLabel != null)
                {
                    heroHSNumLabel.text = string.Format("{0}%", attributeInfo.attributteNum.ToString());
                }
                break;
            case EACTORDATA.EACT_PARAM_MAGICAIDRATE: //技能吸血率
                if (heroSVNumLabel != null)
                {
                    heroSVNumLabel.text = string.Format("{0}%", attributeInfo.attributteNum.ToString());
                }
                break;
            case EACTORDATA.EACT_PARAM_MAGICCOOLDOWN: //技能冷却降低
                if (heroCDNumLabel != null)
                {
                    // An int formatted with "0.00" keeps two zero decimals, so 15 shows as
                    // "15.00%".
                    heroCDNumLabel.text = string.Format("{0}%", attributeInfo.attributteNum.ToString("0.00"));
                }
                break;
            case EACTORDATA.EACT_PARAM_TOUGHNESS: //韧性
                if (heroToughNumLabel != null)
                {
                    heroToughNumLabel.text = string.Format("{0}", attributeInfo.attributteNum.ToString());
                }
                break;
            case EACTORDATA.EACT_PARAM_CRIT: //暴击率
                if (heroCRINumLabel != null)
                {
                    // Stored in hundredths of a percent: 2500 is shown as "25%", 2550 as "25.5%".
                    heroCRINumLabel.text = string.Format("{0}%", (attributeInfo.attributteNum / 100.0f).ToString());
                }
                break;
            case EACTORDATA.EACT_PARAM_ATTACKDISTANCE://普通攻击距离
                if (heroATKDisNumLabel != null)
                {
                    heroATKDisNumLabel.text = string.Format("{0}", attributeInfo.attributteNum.ToString());
                }
                break;
        }
    }

    /// <summary>
    /// Creates a score listener for the given actor instance and binds one callback per score type
    /// to its label. The old listener is cleared only after creation succeeds, so a null result
    /// keeps the previous binding and returns false.
    /// </summary>
    bool _SetHero(int heroInstanceId)
    {
        var heroScoreListener = HeroScoreListener.Create(heroInstanceId);
        if (heroScoreListener == null)
        {
            return false;
        }
        _ClearListener();
        _curHeroListener = heroScoreListener;

        // Each InitScore call pairs a score type with the label it updates; the callback receives
        // the score value to display.
        _curHeroListener.InitScore(
            ScoreType.KILL,
            (score) =>
            {
                if (killHeroLabel != null)
                {
                    killHeroLabel.text = score.ToString();
                }
            }
        );


        _curHeroListener.InitScore(
            ScoreType.KILL_SOLDIER,
            (score) =>
            {
                if (killSoldierLabel != null)
                {
                    killSoldierLabel.text = score.ToString();
                }
            }
        );

        _curHeroListener.InitScore(
            ScoreType.DEATH,
            (score) =>
            {
                if (heroDeathLabel != null)
                {
                    heroDeathLabel.text = score.ToString();
                }
            }
        );

        _curHeroListener.InitScore(
            ScoreType.HELP_KILL,
            (score) =>
            {
                if (helpKillLabel != null)
                {
                    helpKillLabel.text = score.ToString();
                }
            }
        );
        return true;
    }

    /// <summary>
    /// Both flag arguments are ignored: any battle-start state change rebinds the scores to the
    /// main hero, provided InitComponent found one.
    /// </summary>
    void _OnBattleStartStateChanged(bool cur, bool last)
    {
        if (m_actor == null)
        {
            return;
        }
        int actorId = m_actor.InstanceID;
        _SetHero(actorId);
    }

    /// <summary>
    /// Handler for the level's attribute-list event; the sender and args are not used, and the data
    /// is read from m_actor's own attribute list instead.
    /// </summary>
    void NoticeActorAttributeInfo(object sender, EventArgs e)
    {
        if (m_actor == null) return;

        // The whole list is applied before SetHeroInfo, so current and max pairs such as HP come
        // from the same update regardless of their order in the list.
        for (int i = 0; i < m_actor.attributeInfoList.Count; ++i)
        {
            SetAttributeInfo(m_actor.attributeInfoList[i]);
        }

        SetHeroInfo();
    }

    /// <summary>
    /// Click handler for the Container object; the argument is ignored, which lets Update pass null
    /// for the Escape key.
    /// </summary>
    void InfoButtonClick(GameObject go)
    {
        Hide();
    }

    /// <summary>
    /// ClearAll detaches the listener's score callbacks; nulling the field makes repeat calls from
    /// Hide and OnDestroy do nothing.
    /// </summary>
    void _ClearListener()
    {
        if (_curHeroListener != null)
        {
            _curHeroListener.ClearAll();
            _curHeroListener = null;
        }
    }

    /// <summary>
    /// Escape closes the panel only while the platform manager reports back-key support for this
    /// instance, and GetKeyUp fires once per release.
    /// </summary>
    void Update()
    {
        if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()) && Input.GetKeyUp(KeyCode.Escape))
        {
            InfoButtonClick(null);
        }
    }

    /// <summary>
    /// Registers both handlers; each must have a matching removal in RemoveListener, or events
    /// would keep calling into a hidden or destroyed panel.
    /// </summary>
    void AddListener()
    {
        LevelInfoManager.GetInstance().m_BattleStarted.AddListener(_OnBattleStartStateChanged);

        LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.ACTORATTRIBUTELIST, NoticeActorAttributeInfo);
    }

    /// <summary>
    /// Also drops the score listener, so no score callbacks reach the panel after this point.
    /// </summary>
    void RemoveListener()
    {
        _ClearListener();
        LevelInfoManager.GetInstance().m_BattleStarted.RemoveListener(_OnBattleStartStateChanged);

        LevelEventManager.GetInstance().RemoveEventListener(LevelEventDefine.ACTORATTRIBUTELIST, NoticeActorAttributeInfo);
    }

    /// <summary>
    /// Releases the back-key registration and all subscriptions before deactivating; a later Show
    /// sets them up again from scratch.
    /// </summary>
    void Hide()
    {
        ThirdPtfMgr.Instance.ResetKeyCheck(GetInstanceID(), gameObject.name);
        RemoveListener();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Covers destruction while shown, when Hide was never called, so the level managers do not
    /// keep handlers pointing at this object.
    /// </summary>
    void OnDestroy()
    {
        RemoveListener();
    }
}
