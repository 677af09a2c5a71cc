/*
 * Shows, for each skill slot, a level-up button when the active player hero can raise that skill,
 * and passes button clicks on as level-up requests. Awake takes the button references from a
 * companion data component. Start then wires and hides the buttons, loads the skill-ID list from
 * the first selected hero's role data, and waits for the battle-started signal. When the battle
 * starts, or an ActiveActorChanged event arrives for a fighting player hero, the component
 * subscribes to that hero's skill points, level and skill-ID changes. Point and level changes
 * re-run UpdateButtonState, and ID changes rewrite heroSkillList in place. The subscriptions are
 * collected so that OnDestroy can remove them.
 */
using System;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.GameLogic;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using UnityEngine;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.LevelScript.Actor;
using selneRo.Project.Assets.Scripts.UIDataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using evvaRa.Skill;
using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;
using selneRo.GameLogic;
using selneRo.GameLogic.Others;
using cybeZo;

public class BvSkillLevelUp : MonoBehaviour
{
    /// <summary>
    /// Default length of both arrays. The loops run to levelUpButtons.Length, so _skillPointAnim
    /// must be at least as long as any button array that Awake assigns.
    /// </summary>
    private const int MaxSkillNum = 3;
    /// <summary>
    /// Each button's GameObject name must parse as an int. That number indexes heroSkillList and
    /// can differ from the button's array position.
    /// </summary>
    public GameObject[] levelUpButtons = new GameObject[MaxSkillNum];
    /// <summary>
    /// Skill IDs in slot order, copied from role data. OnSkillIDChange replaces entries in place.
    /// </summary>
    private List<int> heroSkillList = new List<int>();
    /// <summary>
    /// Skill models that were given an ID-change listener, kept so OnDestroy can detach it.
    /// </summary>
    private List<HeroSkillModel> modellist = new List<HeroSkillModel>();
    /// <summary>
    /// Actors whose SkillPoint carries OnSkillPointChanged. The Contains check keeps each actor
    /// listed once.
    /// </summary>
    private List<DynamicCharactor> boundActors = new List<DynamicCharactor>();
    /// <summary>
    /// One Animation per slot, taken from its button. Show plays the clip forward and an animated
    /// hide plays it backward.
    /// </summary>
    private Animation[] _skillPointAnim = new Animation[MaxSkillNum];

    public BvSkillLevelUp()
    {
    }

    private void Start()
    {
        InitSkill();
        // The listener is removed before it is added, so the global manager never holds this
        // delegate twice.
        LevelEventManager.GetInstance().RemoveEventListener(LevelEventDefine.ActiveActorChanged, _OnActiveActorChanged);
        LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.ActiveActorChanged, _OnActiveActorChanged);
    }

    /// <summary>
    /// Ignores other event types, other teams, negative instance IDs, unknown actors and roles that
    /// are not fighting roles. It then resets the buttons, reloads heroSkillList from this actor's
    /// role and runs the battle-started path.
    /// </summary>
    private void _OnActiveActorChanged(object raiser, EventArgs e)
    {
        ActiveActorChangeArgs eventArg = e as ActiveActorChangeArgs;
        if (eventArg == null)
        {
            return;
        }

        if (eventArg.TeamID != LevelInfoManager.GetInstance().PlayerTeamID)
        {
            return;
        }

        if (eventArg.ActorInstID < 0)
        {
            return;
        }

        DynamicCharactor m_actor = DynamicCharactorMgr.GetInstance().FindCharactor(eventArg.ActorInstID);
        if (m_actor == null || m_actor.staticData.ShowRoleType != evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.EACTORROLE_FIGHT)
        {
            return;
        }

        // All buttons are hidden at once, so nothing from the previous hero stays visible until
        // UpdateButtonState decides.
        for (int i = 0; i < levelUpButtons.Length; ++i)
        {
            UIEventListener.Get(levelUpButtons[i]).onClick = OnClickLevelUp;
            HideSkillPoint(i, true);
            _skillPointAnim[i] = levelUpButtons[i].animation;
        }

        var m_roleData = DynamicCharactorDataMgr.GetInstance().GetData(m_actor.staticData.RoleID);
        if (m_roleData == null)
        {
            Debug.LogError(string.Format("Failed to get actor data , role id = {0}", m_actor.staticData.RoleID));
            return;
        }

        heroSkillList.Clear();
        // The predicate accepts every key, so all of the role's keyed extra data ends up in
        // heroSkillList.
        m_roleData.GetKeyExtraDataByFun(value => true, heroSkillList);
        // Passing cur=true takes the subscription path, which binds
        // BvEventProcess.Instance.CurActiveHero rather than m_actor.
        OnBattleStateChange(true, false);
    }

    /// <summary>
    /// false deactivates every button directly. true re-checks each slot, so a button reappears
    /// only if its conditions hold.
    /// </summary>
    public void SetLevelUpButtons(bool state)
    {
        if (state)
        {
            UpdateButtonState();
        }
        else
        {
            for (int i = 0; i < levelUpButtons.Length; i++)
            {
                levelUpButtons[i].SetActive(state);
            }
        }

    }

    /// <summary>
    /// Requires selectedheroList to be non-empty, since it reads index 0.
    /// </summary>
    public void InitSkill()
    {
        for (int i = 0; i < levelUpButtons.Length; ++i)
        {
            UIEventListener.Get(levelUpButtons[i]).onClick = OnClickLevelUp;
            HideSkillPoint(i, true);
            _skillPointAnim[i] = levelUpButtons[i].animation;
        }

        var m_roleData = DynamicCharactorDataMgr.GetInstance().GetData(TSingleton<UserData>.GetInstance().selectedheroList[0]);
        if (m_roleData == null)
        {
            Debug.LogError(string.Format("Failed to get actor data , role id = {0}", TSingleton<UserData>.GetInstance().selectedheroList[0]));
            return;
        }

        heroSkillList.Clear();
        m_roleData.GetKeyExtraDataByFun(value => true, heroSkillList);

        // When role data is missing, the method returns before this point. No battle-start
        // listener is then added, and the buttons wait for an ActiveActorChanged event.
        LevelInfoManager.GetInstance().m_BattleStarted.AddListener(OnBattleStateChange);
    }

    /// <summary>
    /// Only cur == true does anything, and the handler then removes itself from m_BattleStarted.
    /// For the current hero it re-adds the skill-point listener (remove, then add, keeps a single
    /// copy). It also attaches an ID listener to each of the first heroSkillList.Count skill models
    /// and re-registers the level-change handler.
    /// </summary>
    private void OnBattleStateChange(bool cur, bool last)
    {
        if (cur == true)
        {
            LevelInfoManager.GetInstance().m_BattleStarted.RemoveListener(OnBattleStateChange);
            DynamicCharactor actor = BvEventProcess.Instance.CurActiveHero;
            if (actor != null)
            {
                actor.SkillPoint.RemoveListener(OnSkillPointChanged);
                actor.SkillPoint.AddListener(OnSkillPointChanged);
                if (!boundActors.Contains(actor))
                {
                    boundActors.Add(actor);
                }
                for (int i = 0; i < heroSkillList.Count; ++i)
                {
                    modellist.Add(actor.GetSkillModelByIndex(i));
                    actor.GetSkillModelByIndex(i).AddIDChangeListener(OnSkillIDChange);
                }
            }

            BvEventProcess.Instance.onPlayerHeroLevelChange -= OnPlayerHeroLevelChange;
            BvEventProcess.Instance.onPlayerHeroLevelChange += OnPlayerHeroLevelChange;
        }
    }

    private void OnSkillPointChanged(int cur, int last)
    {
        UpdateButtonState();
    }

    /// <summary>
    /// New IDs that SkillDataManager does not know are ignored. Otherwise every entry equal to the
    /// old ID is replaced: [101,102,103] with 102→205 becomes [101,205,103].
    /// </summary>
    private void OnSkillIDChange(int cur , int last)
    {
        int skillID = cur;
        SkillModel model = SkillDataManager.GetInstance().GetSkillModel(skillID);
        if (model == null)
        {
            return;
        }
        for (int i = 0; i < heroSkillList.Count; ++i)
        {
            if(heroSkillList[i] == last)
            {
                heroSkillList[i] = cur;
            }
        }
    }

    /// <summary>
    /// Checks are ordered. With no hero nothing happens. With zero or negative skill points every
    /// slot is hidden and nothing more is checked. Each slot then hides when: its index is past the
    /// list end, the skill cannot level (MaxLevel &lt;= BasicLevel), the hero model is missing or
    /// already at MaxLevel, or the next level's actor-level or point cost is not met. An unknown
    /// skill leaves the slot unchanged. Example: skill at level 2, level 3 needs hero level 6 and 1
    /// point; a level-5 hero gets the slot hidden.
    /// </summary>
    public void UpdateButtonState()
    {
        if (BvEventProcess.Instance.CurActiveHero == null)
        {
            return;
        }
        if (BvEventProcess.Instance.CurActiveHero.SkillPoint.Value <= 0)
        {
            for (int i = 0; i < levelUpButtons.Length; ++i)
            {
                HideSkillPoint(i, false);
            }
            return;
        }
        if (heroSkillList == null)
        {
            return;
        }

        for (int i = 0; i < levelUpButtons.Length; ++i)
        {
            // Name "0" reads heroSkillList[0]. With two skills, name "2" fails the check below
            // because 2 < 3.
            int id = int.Parse(levelUpButtons[i].name);
            if (heroSkillList.Count < id + 1)
            {
                Debug.LogError(string.Format("actor {0} : skill count error, skill count = {1}", TSingleton<UserData>.GetInstance().selectedheroList[0], heroSkillList.Count));
                HideSkillPoint(i, false);
                continue;
            }

            int m_skillID = heroSkillList[id];
            SkillModel m_model = SkillDataManager.GetInstance().GetSkillModel(m_skillID);
            if (m_model == null)
            {
                continue;
            }
            if (m_model.MaxLevel <= m_model.BasicLevel)
            {
                HideSkillPoint(i, false);
                continue;
            }

            HeroSkillModel heroModel = BvEventProcess.Instance.CurActiveHero.GetSkillModelByIndex(id);
            if (heroModel != null)
            {
                if (heroModel.level.Value >= m_model.MaxLevel)
                {
                    HideSkillPoint(i, false);
                    continue;
                }

                // Looks up the requirements of the level the hero would reach next, which is the
                // current level + 1.
                SkillLevel m_levelmodel = SkillDataManager.GetInstance().GetSkillLevelModel(m_skillID, heroModel.level.Value + 1);
                if (BvEventProcess.Instance.CurActiveHero.CombateData.Level < m_levelmodel.LevelUpActorLevel ||
                    BvEventProcess.Instance.CurActiveHero.SkillPoint.Value < m_levelmodel.LevelUpPoint)
                {
                    HideSkillPoint(i, false);
                    continue;
                }
            }
            else
            {
                HideSkillPoint(i, false);
                continue;
            }

            ShowSkillPoint(i);
        }
    }

    /// <summary>
    /// An unchanged level is skipped, so the show animation on visible buttons is not replayed.
    /// </summary>
    void OnPlayerHeroLevelChange(int curValue, int lastValue)
    {
        if (curValue == lastValue)
        {
            return;
        }

        UpdateButtonState();
    }

    /// <summary>
    /// The index comes from the button name, as in UpdateButtonState. The refresh here runs only
    /// when the request returns true in the SVR combat model. The auto-learn counter is used
    /// whenever that setting is on, whether or not the request succeeded.
    /// </summary>
    void OnClickLevelUp(GameObject go)
    {
        int id = int.Parse(go.name);
        if (BvEventProcess.Instance.CurActiveHero == null)
        {
            return;
        }
        if (heroSkillList == null)
        {
            return;
        }
        if (heroSkillList.Count < id + 1)
        {
            Debug.LogError(string.Format("actor {0} : skill count error, skill count = {1}", TSingleton<UserData>.GetInstance().selectedheroList[0], heroSkillList.Count));
            return;
        }

        int skillid = heroSkillList[id];

        if (UseHeroSkillHelper.RequestLevelSkill(skillid, BvEventProcess.Instance.CurActiveHero) &&
            TSingleton<CombatDataRemoteManager>.GetInstance().comBatModel == CombatModel.SVR)
        {
            UpdateButtonState();
        }

        if (false != DefaultSettingDefine.IsAutoLearnSkill)
        {
            SetAutoSkillLevelUp();
        }
    }

    /// <summary>
    /// Multiplayer and story modes leave the counter alone. Other modes decrement the stored
    /// AutoLearnSkillTimes. A result below float.Epsilon turns auto-learn off, saves 0 and shows a
    /// red tip. For example, 1 becomes 0, which disables it, while 3 is saved as 2.
    /// </summary>
    private void SetAutoSkillLevelUp()
    {
        CombatMapMode m_mode = TSingleton<CombatDataRemoteManager>.GetInstance().MapMode;
        switch (m_mode)
        {
            case CombatMapMode.MapCombatMode_Multiplayer_GVG:
            case CombatMapMode.MapCombatMode_Multiplayer_MOBA:
            case CombatMapMode.MapCombatMode_Multiplayer_PVP_5V5:
            case CombatMapMode.MapCombatMode_Multiplayer_1V1:
            case CombatMapMode.MapCombatMode_GAME_STORY:
            break;
            default:
            {
                float nCurLearnSkillTimes = SystemSettingManager.GetInstance().GetSettingValue(SettingDefine.AutoLearnSkillTimes);
                --nCurLearnSkillTimes;
                if(nCurLearnSkillTimes < float.Epsilon)
                {
                    DefaultSettingDefine.IsAutoLearnSkill = false;
                    SystemSettingManager.GetInstance().SaveSetting(SettingDefine.AutoLearnSkill, 0.0f);
                    BattleViewTips.Instance.OutputTips(BattleViewTips.TipsSource.Default, UIHelper.getString(1146), new UnityEngine.Color(1.0f, 0, 0));
                }
                else
                {
                    SystemSettingManager.GetInstance().SaveSetting(SettingDefine.AutoLearnSkillTimes, nCurLearnSkillTimes);
                }
            }break;
        }
    }

    /// <summary>
    /// Activates the button and restarts the clip forward at speed 1. That positive speed is what
    /// HideSkillPoint later reads as "shown".
    /// </summary>
    private void ShowSkillPoint(int skillIndex)
    {
        levelUpButtons[skillIndex].SetActive(true);

        _skillPointAnim[skillIndex].Stop();
        _skillPointAnim[skillIndex][_skillPointAnim[skillIndex].clip.name].speed = 1.0f;
        _skillPointAnim[skillIndex].Play();
    }

    /// <summary>
    /// The immediate hide deactivates the object. The animated hide acts only while the clip speed
    /// is positive: it plays from the clip's end at speed -2 and leaves the object active. A slot
    /// already animated out has negative speed, so repeated hides do not replay the clip.
    /// </summary>
    private void HideSkillPoint(int skillIndex ,bool immediately)
    {
        if(immediately)
        {
            levelUpButtons[skillIndex].SetActive(false);
        }
        else
        {
            if(_skillPointAnim[skillIndex][_skillPointAnim[skillIndex].clip.name].speed > 0.0f)
            {
            _skillPointAnim[skillIndex].Stop();
            _skillPointAnim[skillIndex][_skillPointAnim[skillIndex].clip.name].time = _skillPointAnim[skillIndex][_skillPointAnim[skillIndex].clip.name].length;
            _skillPointAnim[skillIndex][_skillPointAnim[skillIndex].clip.name].speed = -2.0f;
            _skillPointAnim[skillIndex].Play();
            }
        }
    }

    /// <summary>
    /// Detaches the skill-point, level-change and skill-ID listeners, then the ActiveActorChanged
    /// listener.
    /// </summary>
    private void OnDestroy()
    {
        for (int i = 0; i < boundActors.Count; ++i)
        {
            boundActors[i].SkillPoint.RemoveListener(OnSkillPointChanged);
        }
        boundActors.Clear();
        if (BvEventProcess.Instance != null)
        {
            BvEventProcess.Instance.onPlayerHeroLevelChange -= OnPlayerHeroLevelChange;
        }

        if (modellist == null)
        {
            return;
        }
        for (int i = 0; i < modellist.Count; ++i)
        {
            modellist[i].RemoveIDChangeListener(OnSkillIDChange);
        }

        LevelEventManager.GetInstance().RemoveEventListener(LevelEventDefine.ActiveActorChanged, _OnActiveActorChanged);
    }

    /// <summary>
    /// Awake runs before Start, so InitSkill wires the buttons supplied here. The enabled flag is
    /// copied as well.
    /// </summary>
    void Awake()
    {
        XDataBvSkillLevelUp xData = GetComponent<XDataBvSkillLevelUp>();
        if (xData != null)
        {
            this.enabled = xData.enabled;
            levelUpButtons = xData.levelUpButtons;
        }
    }
}
