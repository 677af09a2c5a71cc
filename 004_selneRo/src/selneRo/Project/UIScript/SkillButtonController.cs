/*
 * Picks and attaches the skill button behaviour for one skill slot, where the slot index is read
 * from the GameObject's name. Awake first copies UI references from an XDataSkillButtonController
 * on the same object, when one is present. It then builds a button from the first selected hero's
 * level-1 skill data and subscribes to active-actor changes. When the player team switches to a
 * player-role character, the choice is made again from that actor's max-level skill data.
 * AddSkillButton replaces the current NormalSkillButton with the chosen type and passes it every
 * shared UI reference.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.Project.Assets.Scripts.Utility;
using evvaRa.Skill;
using evvaRa.Charactor;

namespace selneRo.Project.UIScript
{
    public class SkillButtonController : MonoBehaviour
    {

        public UISprite skillIcon;  //技能图片
        public ShowSkillLevel_UI skillLevel_UI; //技能等级显示ui
        /// <summary>
        /// These references can be overwritten from XDataSkillButtonController in Awake, and all of
        /// them are handed to the skill button in AddSkillButton.
        /// </summary>
        public GameObject invokeEffect;
        public SliderControl skillCDSlider;
        public GameObject silenceBG;
        public UIAlpha buttonAlpha;
        public TweenChildrenAlpha tweenAlpha;

        //技能Index
        private int skillIndex;

        // Use this for initialization
        void Awake()
        {
            // Without this data component, the references assigned in the inspector stay as they
            // are.
            XDataSkillButtonController data = GetComponent<XDataSkillButtonController>();
            if (data != null)
            {
                this.enabled = data.enabled;
                this.skillIcon = data.skillIcon;
                this.silenceBG = data.silenceBG;
                if (data.skillLevel_UI != null)
                {
                    // The lookup falls back to AddComponent, so the object referenced by the data
                    // always ends up with a ShowSkillLevel_UI. The slider and alpha tween below
                    // are handled the same way.
                    this.skillLevel_UI = data.skillLevel_UI.gameObject.GetComponent<ShowSkillLevel_UI>();
                    if (this.skillLevel_UI == null)
                    {
                        this.skillLevel_UI = data.skillLevel_UI.gameObject.AddComponent<ShowSkillLevel_UI>();
                    }
                }

                this.invokeEffect = data.invokeEffect;

                if (data.skillCDSlider != null)
                {
                    this.skillCDSlider = data.skillCDSlider.gameObject.GetComponent<SliderControl>();
                    if (this.skillCDSlider == null)
                    {
                        this.skillCDSlider = data.skillCDSlider.gameObject.AddComponent<SliderControl>();
                    }
                }

                this.buttonAlpha = data.buttonAlpha;

                if (data.tweenAlpha != null)
                {
                    this.tweenAlpha = data.tweenAlpha.gameObject.GetComponent<TweenChildrenAlpha>();
                    if (this.tweenAlpha == null)
                    {
                        this.tweenAlpha = data.tweenAlpha.gameObject.AddComponent<TweenChildrenAlpha>();
                    }
                }
            }

            // The first button is built before the actor-change listener is registered.
            InitSkill();

            // Any earlier registration of this handler is removed before it is added again.
            LevelEventManager.GetInstance().RemoveEventListener(LevelEventDefine.ACTIVE_ACTOR_CHANGE, _OnActiveActorChanged);
            LevelEventManager.GetInstance().AddEventListener(LevelEventDefine.ACTIVE_ACTOR_CHANGE, _OnActiveActorChanged);
        }

        //子类被动技能如果主角有切换，需要创建另外一种被动技能的制造方式
        void _OnActiveActorChanged(object raiser, System.EventArgs e)
        {
            ActiveActorChangeArgs args = e as ActiveActorChangeArgs;
            if (null == args) return;

            // Changes for other teams do not affect these buttons.
            if (args.TeamID != LevelInfoManager.GetInstance().PlayerTeamID) return;

            if (args.ActorInstID < 0) return;

            if (null == gameObject) return;

            DynamicCharactor player = DynamicCharactorMgr.GetInstance().FindCharactor(args.ActorInstID);

            if (null != player)
            {
                // Only player-role characters rebuild the button, and any other role keeps the
                // current one.
                if (player.staticData.ShowRoleType == CharactorDataDefine.EACTORROLETYPE.EACTORROLETYPE_PLAYER)
                {
                    // If the name is not an integer, TryParse leaves skillIndex at 0, so the
                    // button uses the first skill slot.
                    int.TryParse(gameObject.name, out skillIndex);

                    evvaRa.Charactor.ConcreteCharactor.DynamicCharactor.DynamicCharactorData mHero = DynamicCharactorDataMgr.GetInstance().GetData(player.staticData.RoleID);
                    if (null == mHero)
                    {
                        Debug.LogError(string.Format("Failed to get actor data , role id = {0}", player.staticData.RoleID));
                        return;
                    }
                    // The slot must exist in the actor's data: for example, skillIndex 2 needs an
                    // ExtraDataCount of at least 3.
                    if (mHero.ExtraDataCount < skillIndex + 1)
                    {
                        Debug.LogError(string.Format("actor {0} : skill count error, skill count = {1}", player.staticData.RoleID, mHero.ExtraDataCount));
                        return;
                    }
                    int skillID = mHero.GetExtraDataByIndex(skillIndex);
                    // The model is needed only for MaxLevel, and a missing model leaves the
                    // current button in place.
                    SkillModel skill = SkillDataManager.GetInstance().GetSkillModel(skillID, -1);
                    if (null == skill) return;

                    // This reads the skill's max level, while InitSkill reads level 1, so
                    // MaxUseTimes can differ between the two paths.
                    SkillLevel skillLevel = SkillDataManager.GetInstance().GetSkillLevelModel(skillID, skill.MaxLevel);
                    if (null != skillLevel)
                    {
                        // A MaxUseTimes above 1, such as 3, selects TimoSkillButton, while 1 or
                        // less selects NormalSkillButton.
                        if (skillLevel.MaxUseTimes > 1)
                        {
                            AddSkillButton<TimoSkillButton>();
                        }
                        else
                        {
                            AddSkillButton<NormalSkillButton>();
                        }
                    }
                }
            }
        }

        public void InitSkill()
        {
            int.TryParse(gameObject.name, out skillIndex);
            // Indexing selectedheroList[0] needs at least one selected hero.
            evvaRa.Charactor.ConcreteCharactor.DynamicCharactor.DynamicCharactorData mHero = DynamicCharactorDataMgr.GetInstance().GetData(UserData.GetInstance().selectedheroList[0]);
            if (null == mHero)
            {
                Debug.LogError(string.Format("Failed to get actor data , role id = {0}", UserData.GetInstance().selectedheroList[0]));
                return;
            }
            if (mHero.ExtraDataCount < skillIndex + 1)
            {
                Debug.LogError(string.Format("actor {0} : skill count error, skill count = {1}", UserData.GetInstance().selectedheroList[0], mHero.ExtraDataCount));
                return;
            }
            int skillID = mHero.GetExtraDataByIndex(skillIndex);

            // With no level-1 data, no button component is added.
            SkillLevel skillLevel = SkillDataManager.GetInstance().GetSkillLevelModel(skillID, 1);

            if (null != skillLevel)
            {
                if (skillLevel.MaxUseTimes > 1)
                {
                    AddSkillButton<TimoSkillButton>();
                }
                else
                {
                    AddSkillButton<NormalSkillButton>();
                }
            }
        }

        private void OnDestroy()
        {
            // Unsubscribing keeps the manager from calling back into a destroyed controller.
            LevelEventManager.GetInstance().RemoveEventListener(LevelEventDefine.ACTIVE_ACTOR_CHANGE, _OnActiveActorChanged);
        }

        private void AddSkillButton<T>() where T : NormalSkillButton
        {
            // Because T derives from NormalSkillButton, this lookup also finds an existing
            // TimoSkillButton. Unity defers Object.Destroy to the end of the frame, so the old and
            // new buttons exist together until then.
            NormalSkillButton normalButton = gameObject.GetComponent<NormalSkillButton>();
            if (normalButton != null)
            {
                Object.Destroy(normalButton);
            }

            T ret = gameObject.AddComponent<T>();

            if (null == ret) return;

            // The parameters are built from the fields as they are at this call, after any Awake
            // copying.
            SkillButtonParam param = new SkillButtonParam();
            param.skillIndex = this.skillIndex;
            param.skillIcon = this.skillIcon;
            param.skillLevel_UI = this.skillLevel_UI;
            param.invokeEffect = this.invokeEffect;
            param.skillCDSlider = this.skillCDSlider;
            param.silenceBG = this.silenceBG;
            param.buttonAlpha = this.buttonAlpha;
            param.tweenAlpha = this.tweenAlpha;

            // Parameters are given to the button before OnActorChange is called.
            ret.InitParams(param);

            ret.OnActorChange();
        }
    }
}
