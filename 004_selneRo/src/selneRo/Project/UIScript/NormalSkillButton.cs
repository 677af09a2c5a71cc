/*
 * Drives one battle skill-slot button for the active hero. It shows the skill's icon, level,
 * cooldown slider, invoke effect, silence overlay and a resource-shortage mask, and dims or
 * highlights the button to match usability. InitParams supplies the widgets, and Start fills in
 * static data from the first selected hero; the button then waits for the battle-start flag before
 * binding the hero and its skill model through InitEvent. OnSkillIdxChanged rebinds to another
 * slot with RemoveEvent and then InitEvent, and OnDestroy unbinds. Cooldown, level, resource and
 * forbidden-state events all feed TryChangeCanUseState, which owns the dim/highlight decision.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Security.Cryptography;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameLogic.UILogic.BattleLogic;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor;
using selneRo.Project.Assets.Scripts.Utility;
using selneRo.Project.Assets.Scripts.GameLogic;
using selneRo.Project.Assets.Scripts.GameLogic.Helper;
using evvaRa.Skill;
using evvaRa.Skill.DataProvider;


namespace selneRo.Project.UIScript
{
    public class NormalSkillButton : MonoBehaviour
    {
        /// <summary>
        /// Slot index into the hero's skill list; set by InitParams and replaced by
        /// OnSkillIdxChanged. Slots 3 and 4 keep their icon's own atlas (see InitAtlas).
        /// </summary>
        private int mSkillIndex;
        public int SkillIndex
        {
            get
            {
                return this.mSkillIndex;
            }
        }

        protected UISprite skillIcon;

        protected ShowSkillLevel_UI skillLevel_UI;

        protected GameObject invokeEffect;

        protected SliderControl skillCDSlider;

        protected GameObject silenceBG;

        protected UIAlpha buttonAlpha;

        protected TweenChildrenAlpha tweenAlpha;

        /// <summary>
        /// Makes InitParams take effect once; later calls are ignored.
        /// </summary>
        private bool mInitParam = false;

        /// <summary>
        /// Captured from BvEventProcess.Instance.CurActiveHero when the battle starts and null
        /// before that; InitEvent only runs once it is set, so the Register methods can use it
        /// without a null check.
        /// </summary>
        private DynamicCharactor mRelatedHero;

        protected HeroSkillModel mCurSkillModel;
        /// <summary>
        /// Level data for the current skill level; CurrRaceCDTimeChange reads its RaceCDTime, so it
        /// is reloaded on binding, on level change and in OnActorChange.
        /// </summary>
        private SkillLevel m_skillLvMode;

        /// <summary>
        /// Created in RegisterCDEvent and disposed in RemoveCDEvent to stop the cooldown callbacks
        /// for the bound model.
        /// </summary>
        private SkillCDListener mCachedSkillCDListener;

        /// <summary>
        /// Instantiated mask shown while a resource is short; non-null means a mask is already
        /// present, so AddUnableUseSkillMask never stacks a second one.
        /// </summary>
        private GameObject disableSkillMask;
        /// <summary>
        /// Both flags start true so that a resource type that never reports a value counts as
        /// satisfied; the two consume handlers share them so the mask is lifted only when both are
        /// enough.
        /// </summary>
        private bool consum1_Enough = true;
        private bool consum2_Enough = true;

        protected virtual void Awake()
        {

        }

        /// <summary>
        /// Copies the widget references from param and passes each to CheckComponent; a null param
        /// leaves the button uninitialised and a second call changes nothing.
        /// </summary>
        public virtual void InitParams(SkillButtonParam param)
        {
            if (mInitParam || param == null)
            {
                return;
            }
            mInitParam = true;

            mSkillIndex = param.skillIndex;
            skillIcon = param.skillIcon;
            skillLevel_UI = param.skillLevel_UI;
            invokeEffect = param.invokeEffect;
            skillCDSlider = param.skillCDSlider;
            silenceBG = param.silenceBG;
            buttonAlpha = param.buttonAlpha;
            tweenAlpha = param.tweenAlpha;

            CheckComponent();
        }


        private void CheckComponent()
        {
            UIHelper.CheckComponent(skillIcon);
            UIHelper.CheckComponent(skillLevel_UI);
            UIHelper.CheckComponent(invokeEffect);
            UIHelper.CheckComponent(skillCDSlider);
            UIHelper.CheckComponent(silenceBG);
            UIHelper.CheckComponent(buttonAlpha);
            UIHelper.CheckComponent(tweenAlpha);
        }

        private void Start()
        {
            InitAtlas();

            InitButton();

            //wait actor ready for events
            LevelInfoManager.Instance.m_BattleStarted.AddListener(OnBattleStartStateChanged);
        }

        /// <summary>
        /// Refreshes against the current active hero, not mRelatedHero. It reloads level data and
        /// replays each watched resource's present value as both current and last, so the consume
        /// handlers recompute their flags without waiting for a change. It then subscribes to race
        /// cooldown and redraws the cooldown with the model's cdTime as both current and total.
        /// </summary>
        public void OnActorChange()
        {
            if(!CharactorHelper.IsValid(BvEventProcess.Instance.CurActiveHero))
            {
                return;
            }
            HeroSkillModel skillModel = BvEventProcess.Instance.CurActiveHero.GetSkillModelByIndex(mSkillIndex);
            if (skillModel == null || skillModel.LevelModel == null)
                return;

            this.m_skillLvMode = SkillDataManager.Instance.GetSkillLevelModel(skillModel.StartSkillid, skillModel.level.Value);

            int startValue = 0;
            if (skillModel.LevelModel.ConsumType1 > 0)
            {
                BvEventProcess.Instance.CurActiveHero.DynamicData.GetValue(skillModel.LevelModel.ConsumType1, out startValue);
                OnConsum1Change(startValue, startValue);
            }
            if (skillModel.LevelModel.ConsumType2 > 0)
            {
                BvEventProcess.Instance.CurActiveHero.DynamicData.GetValue(skillModel.LevelModel.ConsumType2, out startValue);
                OnConsum2Change(startValue, startValue);
            }
            skillModel.CurrRaceCDTime.AddListener(CurrRaceCDTimeChange);
            OnSkillCDTimeChange(skillModel.cdTime, skillModel.cdTime);
        }

        /// <summary>
        /// Does nothing before the battle binding or when the slot is unchanged. RemoveEvent must
        /// run before mCurSkillModel is replaced because every Remove method reads it; swapping
        /// first would leave the old model's listeners attached to this button.
        /// </summary>
        public void OnSkillIdxChanged(int idx)
        {
            if (mRelatedHero != null)
            {
                if (mSkillIndex == idx)
                {
                    return;
                }
                RemoveEvent();
                mSkillIndex = idx;
                InitAtlas();
                InitButton();
                mCurSkillModel = mRelatedHero.GetSkillModelByIndex(mSkillIndex);
                InitEvent();
                OnSetSkillModel();
                OnSkillCDTimeChange(mCurSkillModel.cdTime, mCurSkillModel.cdTime);
            }
        }

        /// <summary>
        /// Acts only when the flag turns true, and unsubscribes itself at once so the hero is bound
        /// a single time per Start.
        /// </summary>
        private void OnBattleStartStateChanged(bool cur, bool last)
        {
            if(cur)
            {
                LevelInfoManager.Instance.m_BattleStarted.RemoveListener(OnBattleStartStateChanged);

                //define relate-event here,for restart game needs to call this in order to 'renew'
                mRelatedHero = BvEventProcess.Instance.CurActiveHero;
                if (mRelatedHero != null)
                {
                    mCurSkillModel = mRelatedHero.GetSkillModelByIndex(mSkillIndex);
                    InitEvent();
                    OnSetSkillModel();
                    // The alive listener hides the silence overlay on death; the skill-bar
                    // listener calls OnSkillIdxChanged when this slot is assigned another index.
                    mRelatedHero.Alive.AddListener(_OnMyHeroAliveState);
                    mRelatedHero.AddSkillBarListener(mSkillIndex, OnSkillIdxChanged);
                }
            }
        }

        /// <summary>
        /// On death the silence overlay is hidden whatever the forbidden state is.
        /// </summary>
        void _OnMyHeroAliveState(bool cur, bool last)
        {
            if ( !cur && silenceBG )
            {
                silenceBG.SetActive(false);
            }
        }
            

        /// <summary>
        /// Hook for subclasses, called right after InitEvent each time a skill model is bound.
        /// </summary>
        protected virtual void OnSetSkillModel()
        {
        }

        /// <summary>
        /// Requires a bound model; RegisterCanUseSkillEvent and RegisterCDEvent also use
        /// mRelatedHero, which both callers check first. The race cooldown listener is added here
        /// and removed inside RemoveSkillIDChangeEvent.
        /// </summary>
        void InitEvent()
        {
            if (mCurSkillModel == null)
            {
                return;
            }

            if (this.gameObject == null)
            {
                return;
            }

            RegisterIsCanUseEvent();
            m_skillLvMode = SkillDataManager.Instance.GetSkillLevelModel(mCurSkillModel.StartSkillid, mCurSkillModel.level.Value);
            mCurSkillModel.CurrRaceCDTime.AddListener(CurrRaceCDTimeChange);
            RegisterLevelEvent();
            RegisterInvokeStateEvent();
            RegisterCDEvent();
            RegisterConsumeChangeEvent();
            RegisterCanUseSkillEvent();
            RegisterSkillIDChangeEvent();
        }

        /// <summary>
        /// The mask is destroyed first so it does not carry over to the next skill; that
        /// destruction can call TryChangeCanUseState(true) against the model that is still bound.
        /// </summary>
        void RemoveEvent()
        {
            RemoveUnableUseSkillMask();
            RemoveIsCanUseEvent();
            RemoveLevelEvent();
            RemoveInvokeStateEvent();
            RemoveCDEvent();
            RemoveConsumeChangeEvent();
            RemoveCanUseSkillEvent();
            RemoveSkillIDChangeEvent();
        }

        /// <summary>
        /// IsCanUse is reset to true while OnSkillIsCanUseChange is still attached, so that
        /// listener may fire once before RemoveEvent detaches everything.
        /// </summary>
        void OnDestroy()
        {
            if (mRelatedHero != null)
            {
                mRelatedHero.Alive.RemoveListener(_OnMyHeroAliveState);
            }
            LevelInfoManager.Instance.m_BattleStarted.RemoveListener(OnBattleStartStateChanged);

            if (mCurSkillModel == null)
            {
                return;
            }
            mCurSkillModel.IsCanUse.Value = true;
            RemoveEvent();
        }

        /// <summary>
        /// Slots other than 3 and 4 switch the icon to the battle dynamic atlas; those two keep
        /// whatever atlas the icon already has.
        /// </summary>
        void InitAtlas()
        {
            if (skillIcon != null && mSkillIndex != 3 && mSkillIndex != 4)
            {
                skillIcon.atlas = DynamicAtlas.Instance.GetAtlas(UIPrefabManager.UIDefine["BattleDynamicAtlas"]);
            }
        }

        /// <summary>
        /// Reads static data for the first selected hero, before any battle model exists. The skill
        /// id comes from extra data at mSkillIndex, so slot 2 needs ExtraDataCount of at least 3. A
        /// negative id means an empty slot and leaves the widgets untouched. A skill with
        /// BasicLevel above 0 starts at alpha 0.7, otherwise at 0.2.
        /// </summary>
        void InitButton()
        {
            //get skillmodel helper
            evvaRa.Charactor.ConcreteCharactor.DynamicCharactor.DynamicCharactorData data = DynamicCharactorDataMgr.Instance.GetData
                    (UserData.Instance.selectedheroList[0]);
            if (data == null)
            {
                Debug.LogError(string.Format("Failed to get actor data , role id = {0}", UserData.Instance.selectedheroList[0]));
                return;
            }
            if (data.ExtraDataCount < mSkillIndex + 1)
            {
                Debug.LogError(string.Format("actor {0} : skill count error, skill count = {1}", UserData.Instance.selectedheroList[0], data.ExtraDataCount));
                return;
            }

            int skillID = data.GetExtraDataByIndex(mSkillIndex);
            if (skillID < 0)
            {
                return;
            }

            evvaRa.Skill.SkillModel modelHelper = SkillDataManager.Instance.GetSkillModel(skillID);
            if (modelHelper != null)
            {
                if (this.skillIcon != null)
                {
                    this.skillIcon.spriteName = modelHelper.Icon;
                }

                if (this.skillLevel_UI != null)
                {
                    this.skillLevel_UI.SkillLevel = modelHelper.BasicLevel;
                    this.skillLevel_UI.InitMaxLevel(modelHelper.MaxLevel);
                }

                if (modelHelper.BasicLevel > 0)
                {
                    StartCoroutine(_InitButtonAlpha(0.7f));
                }
                else
                {
                    StartCoroutine(_InitButtonAlpha(0.2f));
                }
            }

            // Reached whenever the id is non-negative, even if no skill model was found.
            this.skillCDSlider.Format = "{0}";
        }

        /// <summary>
        /// Yields one frame before writing the alpha, so the value lands after anything else that
        /// sets it during the current frame.
        /// </summary>
        IEnumerator _InitButtonAlpha(float alpha)
        {
            yield return 0;
            if (this.buttonAlpha != null)
            {
                this.buttonAlpha.alpha = alpha;
            }
        }

        void RegisterIsCanUseEvent()
        {
            mCurSkillModel.IsCanUse.AddListener(OnSkillIsCanUseChange);
        }

        void RemoveIsCanUseEvent()
        {
            mCurSkillModel.IsCanUse.RemoveListener(OnSkillIsCanUseChange);
        }

        /// <summary>
        /// Forwards the model's IsCanUse changes; the new value decides whether to try enabling or
        /// to dim.
        /// </summary>
        void OnSkillIsCanUseChange(bool cur, bool last)
        {
            TryChangeCanUseState(cur);
        }

        void RegisterLevelEvent()
        {
            mCurSkillModel.level.AddListener(OnSkillLevelChange);
            mCurSkillModel.CurSkillIcon.AddListener(OnSkillIconChange);
        }

        void RemoveLevelEvent()
        {
            mCurSkillModel.level.RemoveListener(OnSkillLevelChange);
            mCurSkillModel.CurSkillIcon.RemoveListener(OnSkillIconChange);
        }

        /// <summary>
        /// Values below 1 are ignored; otherwise the number itself becomes the sprite name, e.g.
        /// 1203 becomes "1203".
        /// </summary>
        void OnSkillIconChange(int cur, int last)
        {
            if (cur < 1)
            {
                return;
            }
            if (this.skillIcon != null)
            {
                this.skillIcon.spriteName = cur.ToString();
            }
        }

        /// <summary>
        /// Re-evaluates usability in two cases. The first is a level above 1 while GetState
        /// succeeds with a true ForbiddenAllSkill value, the same value TryChangeCanUseState
        /// requires. The second is reaching level 1 from another level, as in 0 to 1. Level 2 to 3
        /// with the state true takes the first path; 0 to 1 takes the second.
        /// </summary>
        void OnSkillLevelChange(int cur, int last)
        {
            if (this.skillLevel_UI != null)
            {
                this.skillLevel_UI.SkillLevel = cur;
            }

            bool canUseSkill = false;
            if (mRelatedHero != null && mRelatedHero.GetState((int)EnumActorStateType.ForbiddenAllSkill, ref canUseSkill))
            {
                if (canUseSkill)
                {
                    if (cur > 1)
                    {
                        TryChangeCanUseState(true);
                    }
                }
            }

            if (cur == 1 && cur != last)
            {
                // 当主角获得技能时，尝试改技能的可用性
                TryChangeCanUseState(true);
            }

			if (mCurSkillModel == null) 
			{
				return;
			}

            // Uses the new level directly, because the model's own level value is not read here.
            m_skillLvMode = SkillDataManager.Instance.GetSkillLevelModel(mCurSkillModel.StartSkillid, cur);
        }

        /// <summary>
        /// Only ESRT_NotFinish skills report an active state, so only they get the listener;
        /// RemoveInvokeStateEvent mirrors the same test.
        /// </summary>
        void RegisterInvokeStateEvent()
        {
            if (mCurSkillModel == null || mCurSkillModel.Model == null)
                return;
            if (mCurSkillModel.Model.ReleaseType == SkillModelDefine.ESkillReleaseType.ESRT_NotFinish)
            {
                mCurSkillModel.AddActiveChangedListener(OnSkillInvokeStateChange);
            }
        }

        void RemoveInvokeStateEvent()
        {
            if (mCurSkillModel == null || mCurSkillModel.Model == null)
                return;
            if (mCurSkillModel.Model.ReleaseType == SkillModelDefine.ESkillReleaseType.ESRT_NotFinish)
            {
                mCurSkillModel.RemoveChangedListener(OnSkillInvokeStateChange);
            }
        }

        /// <summary>
        /// Shows the invoke effect while the skill is active and hides it when it ends; repeated
        /// equal values are ignored.
        /// </summary>
        void OnSkillInvokeStateChange(bool cur, bool last)
        {
            if (cur != last)
            {
                if (cur)
                {
                    if (this.invokeEffect != null)
                    {
                        this.invokeEffect.SetActive(true);
                    }
                }
                else
                {
                    if (this.invokeEffect != null)
                    {
                        this.invokeEffect.SetActive(false);
                    }
                }
            }
        }

        void RegisterCDEvent()
        {
            // The listener reports cooldown changes for this hero and model to OnSkillCDTimeChange
            // until RemoveCDEvent disposes it.
            mCachedSkillCDListener = new SkillCDListener(mRelatedHero, mCurSkillModel, OnSkillCDTimeChange);
        }

        void RemoveCDEvent()
        {
            if (mCachedSkillCDListener != null)
            {
                mCachedSkillCDListener.Dispose();
            }
        }

        /// <summary>
        /// The incoming total is replaced by the level's RaceCDTime taken as milliseconds, so 8000
        /// becomes 8 seconds on the slider. No text is shown. When the time reaches 0 while the
        /// slider is visible, the slider is hidden, the icon ungrayed and usability re-checked.
        /// </summary>
        void CurrRaceCDTimeChange(float curCDTime, float totalCDTime)
        {
            if (m_skillLvMode == null || this.skillCDSlider == null)
                return;
            totalCDTime = m_skillLvMode.RaceCDTime * 0.001f;
            skillCDSlider.DisplayText = false;
            if (curCDTime > 0)
            {
                if (!skillCDSlider.gameObject.activeSelf)
                {
                    skillCDSlider.gameObject.SetActive(true);
                }
                if (curCDTime != skillCDSlider.Power)
                {
                    skillCDSlider.Power = curCDTime;
                }
                if (totalCDTime != skillCDSlider.MaxPower)
                {
                    skillCDSlider.MaxPower = totalCDTime;
                }
            }
            else
            {
                if (skillCDSlider.gameObject.activeSelf)
                {
                    skillCDSlider.gameObject.SetActive(false);
                    if (skillIcon)
                    {
                        skillIcon.Gray = false;
                    }
                    TryChangeCanUseState(true);
                }
            }
        }

        /// <summary>
        /// Handles the normal cooldown. A running cooldown on a non-cancelable skill shows the
        /// slider with text and grays the icon. It dims the button only on the first tick (slider
        /// hidden or icon not gray), so TryChangeCanUseState(false) is not repeated each frame. At
        /// 0 or below, it hides and re-enables if the skill is cancelable or the slider was
        /// showing. A positive time on a cancelable skill changes nothing.
        /// </summary>
        protected virtual void OnSkillCDTimeChange(float curCDTime, float totalCDTime)
        {
            // Without a model or slider, the cooldown display is cleared and the icon left
            // ungrayed.
            if (mCurSkillModel == null ||
            this.skillCDSlider == null)
            {
                if (this.skillCDSlider != null)
                {
                    skillCDSlider.gameObject.SetActive(false);
                }
                if (this.skillIcon != null)
                {
                    this.skillIcon.Gray = false;
                }
                return;
            }

            if ( curCDTime > 0 && !mCurSkillModel.IsCanCancel.Value)
            {
                skillCDSlider.DisplayText = true;
                if (!skillCDSlider.gameObject.activeSelf ||
                    (this.skillIcon != null && !this.skillIcon.Gray))
                {
                    skillCDSlider.gameObject.SetActive(true);
                    if (this.skillIcon != null)
                    {
                        this.skillIcon.Gray = true;
                    }
                    TryChangeCanUseState(false);
                }

                if (curCDTime != skillCDSlider.Power)
                {
                    skillCDSlider.Power = curCDTime;
                }

                if (totalCDTime != skillCDSlider.MaxPower)
                {
                    skillCDSlider.MaxPower = totalCDTime;
                }
            }
            else
            {
                if (curCDTime <= 0)
                {
                    if (mCurSkillModel.IsCanCancel.Value || skillCDSlider.gameObject.activeSelf)
                    {
                        skillCDSlider.gameObject.SetActive(false);
                        if (this.skillIcon != null)
                        {
                            this.skillIcon.Gray = false;
                        }
                        TryChangeCanUseState(true);
                    }
                }
            }
        }

        /// <summary>
        /// Which resources to watch is decided from level-1 data of the model's ID; a resource
        /// whose level-1 cost is 0 is never watched, even if higher levels cost it.
        /// </summary>
        void RegisterConsumeChangeEvent()
        {
            if (mRelatedHero == null || mCurSkillModel == null)
            {
                return;
            }
            int baseLv = 1;
            SkillLevel levelMode = SkillDataManager.Instance.GetSkillLevelModel(mCurSkillModel.ID, baseLv);

            if (levelMode != null)
            {
                if (levelMode.ConsumValue1 > 0)
                {
                    mRelatedHero.DynamicData.AddDataChangeListener(levelMode.ConsumType1, OnConsum1Change);
                }

                if (levelMode.ConsumValue2 > 0)
                {
                    mRelatedHero.DynamicData.AddDataChangeListener(levelMode.ConsumType2, OnConsum2Change);
                }
            }
        }

        /// <summary>
        /// Removes both resource listeners using the current level's types, whether or not they
        /// were added.
        /// </summary>
        void RemoveConsumeChangeEvent()
        {
            if (mRelatedHero != null && mCurSkillModel != null && mRelatedHero.DynamicData != null && mCurSkillModel.LevelModel != null)
            {
                mRelatedHero.DynamicData.RemoveDataChangeListener(mCurSkillModel.LevelModel.ConsumType1, OnConsum1Change);
                mRelatedHero.DynamicData.RemoveDataChangeListener(mCurSkillModel.LevelModel.ConsumType2, OnConsum2Change);
            }
        }

        /// <summary>
        /// Ignored while the skill is unlearned. It compares against the current level's cost: with
        /// cost 30, value 20 clears the flag and adds the mask, and value 40 sets the flag and
        /// removes the mask only if the second resource is also enough.
        /// </summary>
        void OnConsum1Change(int curValue, int lastValue)
        {
            if (mCurSkillModel == null || mCurSkillModel.level.Value < 1)
            {
                return;
            }
            if (curValue < mCurSkillModel.LevelModel.ConsumValue1)
            {
                consum1_Enough = false;
                AddUnableUseSkillMask();
            }
            else
            {
                consum1_Enough = true;
                if (consum2_Enough)
                {
                    RemoveUnableUseSkillMask();
                }
            }
        }

        /// <summary>
        /// Same rule as OnConsum1Change for the second resource, checking the first flag before
        /// lifting the mask.
        /// </summary>
        void OnConsum2Change(int curValue, int lastValue)
        {
            if (mCurSkillModel == null || mCurSkillModel.level.Value < 1)
            {
                return;
            }

            if (curValue < mCurSkillModel.LevelModel.ConsumValue2)
            {
                consum2_Enough = false;
                AddUnableUseSkillMask();
            }
            else
            {
                consum2_Enough = true;
                if (consum1_Enough)
                {
                    RemoveUnableUseSkillMask();
                }
            }
        }

        /// <summary>
        /// Instantiates the mask prefab as a child, passes it the current sprite name through
        /// UpdateIcon (no receiver required) and dims the button. It returns early if a mask
        /// already exists.
        /// </summary>
        void AddUnableUseSkillMask()
        {
            if (disableSkillMask != null)
            {
                return;
            }

            disableSkillMask = NGUITools.AddChild(this.gameObject, (GameObject)cybeZo.FS.LoadUI("UIPrefab/DisableSkillMask", typeof(GameObject)));
            if (disableSkillMask != null && this.skillIcon != null)
            {
                disableSkillMask.SendMessage("UpdateIcon", this.skillIcon.spriteName, SendMessageOptions.DontRequireReceiver);
            }
            TryChangeCanUseState(false);
        }

        /// <summary>
        /// Usability is re-checked only when a mask was actually removed.
        /// </summary>
        void RemoveUnableUseSkillMask()
        {
            if (disableSkillMask != null)
            {
                UnityEngine.Object.Destroy(disableSkillMask);
                TryChangeCanUseState(true);
            }
        }

        void RegisterCanUseSkillEvent()
        {
            // Watches the hero's ForbiddenAllSkill state; its value is passed straight to
            // TryChangeCanUseState.
            mRelatedHero.AddStateChangeListener((int)EnumActorStateType.ForbiddenAllSkill, OnSkillCanUseStateChange);
        }

        void RemoveCanUseSkillEvent()
        {
            if (mRelatedHero != null)
            {
                mRelatedHero.RemoveStateChangeListener((int)EnumActorStateType.ForbiddenAllSkill, OnSkillCanUseStateChange);
            }
        }

        /// <summary>
        /// While alive, the silence overlay shows when the state is false; when dead it is always
        /// hidden. In both cases the state value is forwarded.
        /// </summary>
        void OnSkillCanUseStateChange(bool cur, bool last)
        {
            if (mRelatedHero != null && mRelatedHero.Alive.Value)
            {
                if (this.silenceBG != null)
                {
                    this.silenceBG.SetActive(!cur);
                }
            }

            if (mRelatedHero != null && !mRelatedHero.Alive.Value)
            {
                if (this.silenceBG != null)
                {
                    this.silenceBG.SetActive(false);
                }
            }

            TryChangeCanUseState(cur);
        }

        /// <summary>
        /// Changes only the button's look, never the model's IsCanUse. While IsCanUse is false,
        /// enable requests are dropped and dim requests still apply. Enabling checks, in order:
        /// learned level, cooldown, both consume flags, CheckConsum, a bound hero and a true
        /// ForbiddenAllSkill state. Any failure leaves the button as it is. Dimming stops the alpha
        /// tween and sets alpha 0.2, and only when buttonAlpha exists.
        /// </summary>
        protected void TryChangeCanUseState(bool canUse)
        {
            if (mCurSkillModel == null || mCurSkillModel.Model == null)
            {
                return;
            }

            if (!mCurSkillModel.IsCanUse.Value)
            {
                if (canUse)
                {
                    return;
                }
            }

            if (canUse)
            {
                // skill not learn
                if (mCurSkillModel.level.Value < 1)
                {
                    return;
                }

                // A non-cancelable skill with cdTime above 0 stays dim unless CurReleaseTime is
                // positive.
                if (mCurSkillModel.cdTime > 0 && mCurSkillModel.IsCanCancel.Value == false && mCurSkillModel.CurReleaseTime.Value <= 0)
                {
                    return;
                }

                if (consum1_Enough == false || consum2_Enough == false)
                {
                    return;
                }

                if (!UseHeroSkillHelper.CheckConsum(mCurSkillModel, mRelatedHero))
                {
                    // Adding the mask calls this method with false when no mask exists yet, so the
                    // button is dimmed before returning.
                    AddUnableUseSkillMask();
                    return;
                }
                {
                    if (mRelatedHero == null)
                    {
                        return;
                    }

                    bool canUseSkill = false;
                    mRelatedHero.GetState((int)EnumActorStateType.ForbiddenAllSkill, ref canUseSkill);
                    if (!canUseSkill)
                    {
                        return;
                    }
                }

                // ESRT_NotMove skills skip the alpha fade-in; every other release type restarts it
                // from the start.
                if (mCurSkillModel.Model.ReleaseType != SkillModelDefine.ESkillReleaseType.ESRT_NotMove && this.tweenAlpha != null)
                {
                    tweenAlpha.ResetToBeginning();
                    tweenAlpha.PlayForward();
                }

                ButtonClickAnim btnAnim = GetComponent<ButtonClickAnim>();
                if(btnAnim != null)
                    btnAnim.PlayAnim();
            }
            else
            {
                if (this.buttonAlpha != null)
                {
                    if (this.tweenAlpha != null)
                    {
                        this.tweenAlpha.enabled = false;
                    }
                    this.buttonAlpha.alpha = 0.2f;
                }
            }
        }

        void RegisterSkillIDChangeEvent()
        {
            // The matching removal also detaches the race cooldown listener added in InitEvent.
            mCurSkillModel.AddIDChangeListener(OnSkillIDChange);
        }

        void RemoveSkillIDChangeEvent()
        {
            if (mCurSkillModel != null)
            {
                mCurSkillModel.RemoveIDChangeListener(OnSkillIDChange);
                mCurSkillModel.CurrRaceCDTime.RemoveListener(CurrRaceCDTimeChange);
            }
        }

        /// <summary>
        /// Updates the icon from the new id's skill data; an id with no data leaves the icon
        /// unchanged.
        /// </summary>
        void OnSkillIDChange(int cur, int last)
        {
            int startId = cur;
            evvaRa.Skill.SkillModel modelHelper = SkillDataManager.Instance.GetSkillModel(startId);
            if(modelHelper != null && skillIcon != null)
            {
                skillIcon.spriteName = modelHelper.Icon;
            }
        }
    }
}
