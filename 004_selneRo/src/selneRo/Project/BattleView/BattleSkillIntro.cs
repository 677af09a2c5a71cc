/*
 * Shows a battle panel that describes the main hero's passive skill and up to three active skills,
 * filling numeric placeholders in the descriptions from the hero's live attributes. Awake copies
 * widget references from an XDataBattleSkillIntro component and wires child objects. The open
 * button is hooked up only when the level raises HeroInit, which also captures the main hero and
 * caches its skill models by slot. Opening loads a background texture, plays the intro animation,
 * sets the passive icon and then the texts. Closing plays the animation with the opposite flag and
 * unloads the texture after the clip's length.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.UIScript;
using evvaRa.Skill;
using evvaRa.Charactor;
using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;
using galvaTra.Charactor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.Project.Helper;

namespace selneRo.Project.BattleView
{
	public class BattleSkillIntro : MonoBehaviour 
    {
        private global::UILabel lbSkill_0;
        private global::UILabel lbSkill_1;
        private global::UILabel lbSkill_2;
        private global::UILabel lbSkill_3;
        private global::UISprite PSkill;

        /// <summary>
        /// Set by _SetPassiveSkillIcon and read by _SetRealSkillDesc for the first label, so the
        /// icon step must run first.
        /// </summary>
        protected int passiveSkillID;

        private DynamicCharactorData mActorData;
        private DynamicCharactor mActor;

        private GameObject BtnOpen;
        private Transform TransOpen;
        private Animation mAnimation;
        private Vector3 vecInitPositon;
        private string AnimName = "SkillIntroAnimation";

        /// <summary>
        /// Scratch lists shared by both description builders and overwritten on every description.
        /// Entry i of the info list is the raw placeholder text, and entry i of the value list is
        /// its computed replacement.
        /// </summary>
        private List<string> mListExtraInfo = new List<string>();
        private List<string> mListExtraValue = new List<string>();

        /// <summary>
        /// Keyed by skill slot 0 to IndexCount-1. Slots whose model is null are absent, so keys can
        /// have gaps.
        /// </summary>
        protected Dictionary<int, HeroSkillModel> mDicHeroSkillModel = new Dictionary<int, HeroSkillModel>();
        private const int IndexCount = 3;
        /// <summary>
        /// Delimiter around placeholders in skill descriptions. Text between a pair of '@' is a
        /// placeholder, and any '@' left after substitution is stripped.
        /// </summary>
        private const char SPACE = '@';

		private float OPEN_MINIMAP_DISTANCE = 5;

        private SkillIntroBg mSkillIntroBg = new SkillIntroBg();

		private void Awake()
        {
            // Without this component, the label, sprite and AnimName fields keep their defaults
            // (null and "SkillIntroAnimation").
            XDataBattleSkillIntro data = GetComponent<XDataBattleSkillIntro>();
            if (data != null)
            {
                base.enabled = data.enabled;
                lbSkill_0 = data.lbSkill_0;
                lbSkill_1 = data.lbSkill_1;
                lbSkill_2 = data.lbSkill_2;
                lbSkill_3 = data.lbSkill_3;
                PSkill = data.PSkill;
                AnimName = data.AnimName;
            }
     
			_Init();
		}

        private void _SetRealSkillDesc()
        {
            if (lbSkill_0 != null)
            {
                lbSkill_0.text = _GetSkillLevelDescByID(passiveSkillID);
            }

            // With no cached active skills, labels 1 to 3 keep whatever text they had before.
            if (mDicHeroSkillModel.Count <= 0)
            {
                return;
            }

			if (lbSkill_1 != null)
            {
                lbSkill_1.text = _GetSkillLevelDescByIndex(0);
            }
			if (lbSkill_2 != null)
            {
                lbSkill_2.text = _GetSkillLevelDescByIndex(1);
            }
			if (lbSkill_3 != null)
            {
                lbSkill_3.text = _GetSkillLevelDescByIndex(2);
            }
        }

        private void _SetPassiveSkillIcon()
        {
            if (mActorData != null)
            {
                // Refreshes passiveSkillID from the actor data, which _SetCharactorInfo keeps from
                // the last successful lookup.
                passiveSkillID = mActorData.PositiveSkill;

                SkillModel skillModel = TSingleton<SkillDataManager>.GetInstance().GetSkillModel(passiveSkillID, -1);

                if (PSkill != null)
                {
					// The atlas is assigned only when none is set, so a prefab-assigned atlas is
					// kept.
					if(null == PSkill.atlas)
                   		PSkill.atlas = TSingleton<DynamicAtlas>.GetInstance().GetAtlas(UIPrefabManager.UIDefine["BattleDynamicAtlas"]);
					
                    PSkill.spriteName = skillModel.Icon;
                }
            }
        }

        /// <summary>
        /// Returns the description for the active skill in the given slot, or an empty string if
        /// the slot is not cached. A level of 0 falls back to the level-1 description, so skills
        /// not yet learned still show text. Placeholders are then replaced and '@' markers removed.
        /// </summary>
        private string _GetSkillLevelDescByIndex(int iSkillIndex)
        {
            string strDesc = string.Empty;
            HeroSkillModel heroSkillModel = null;
            mDicHeroSkillModel.TryGetValue(iSkillIndex, out heroSkillModel);
            if (heroSkillModel != null)
            {
                if (heroSkillModel.level.Value > 0)
                {
                    strDesc = heroSkillModel.LevelModel.Des;
                }
                else
                {
                    strDesc = TSingleton<SkillDataManager>.GetInstance().GetSkillLevelModel(heroSkillModel.ID,1).Des;
                }

                if (_TryGetExtraInfo(strDesc))
                {
                    for (int i = 0; i < mListExtraInfo.Count; i++)
                    {
                        strDesc = strDesc.Replace(mListExtraInfo[i], mListExtraValue[i]);
                    }
                }
            }

            strDesc = strDesc.Replace(SPACE.ToString(), string.Empty);
            return strDesc;
        }

        /// <summary>
        /// Same as the slot-based version, but it looks the skill up on the current actor by ID. It
        /// returns an empty string when no actor has been captured yet.
        /// </summary>
        private string _GetSkillLevelDescByID(int iSkillID)
        {
            string strDesc = string.Empty;
            if (mActor != null)
            {
                HeroSkillModel heroSkillModel = mActor.GetSkillModelBySkillID(iSkillID);
                if (heroSkillModel != null)
                {
                    if (heroSkillModel.level.Value > 0)
                    {
                        strDesc = heroSkillModel.LevelModel.Des;
                    }
                    else
                    {
                        strDesc = TSingleton<SkillDataManager>.GetInstance().GetSkillLevelModel(heroSkillModel.ID, 1).Des;
                    }

                    if (_TryGetExtraInfo(strDesc))
                    {
                        for (int i = 0; i < mListExtraInfo.Count; i++)
                        {
                            strDesc = strDesc.Replace(mListExtraInfo[i], mListExtraValue[i]);
                        }
                    }
                }
            }

            strDesc = strDesc.Replace(SPACE.ToString(), string.Empty);
            return strDesc;
        }

        private bool _TryGetExtraInfo(string strSkillLevelDesc)
        {
            bool ret = false;
            string[] arrStr = strSkillLevelDesc.Split(SPACE);
            if (arrStr.Length > 0)
            {
                mListExtraInfo.Clear();
                int i = 1;
                for (i = 1; i < arrStr.Length; i += 2)
                {
                    mListExtraInfo.Add(arrStr[i]);
                }
                if (i >= arrStr.Length)
                {
                    _DealExtraInfoList(mListExtraInfo);
                    ret = true;
                }
            }
            return ret;
        }

        private void _DealExtraInfoList(List<string> list)
        {
            if (list == null)
            {
                return;
            }

            // Appends one value per placeholder in order, keeping indices aligned with
            // mListExtraInfo for the Replace loop in the callers.
            mListExtraValue.Clear();
            for (int i = 0; i < list.Count; i++)
            {
                int[] arrValue = new int[4];
                // Each placeholder is "attrID,aspect,mode,param". Pieces that fail to parse, and
                // trailing missing pieces, stay 0.
                string[] arrStr = list[i].Split(',');
                if (arrStr.Length > 0)
                {
                    int j = 0;
                    for (j = 0; j < arrStr.Length; j++)
                    {
                        int.TryParse(arrStr[j], out arrValue[j]);
                    }
                    if (j >= arrStr.Length)
                    {
                        mListExtraValue.Add(_GetExtraValue(arrValue[0], arrValue[1], arrValue[2], arrValue[3]));
                    }
                }
            }
        }

        private string _GetExtraValue(int iAttrID, int iAddAspect,int iCalMode, int iParamValue)
        {
            string strValue = string.Empty;
            if (iAddAspect == 1)
            {
                int iBasicValue = _GetBasicAttrValue(iAttrID);
                if (iCalMode == 1)
                {
                    int iResult = iBasicValue + iParamValue;
                    strValue = iResult.ToString();
                }
                else if (iCalMode == 2)
                {
                    float fResult = iBasicValue * iParamValue * 0.01f;
                    strValue = fResult.ToString();
                }
            }
            else if (iAddAspect == 2)
            {
                int iCurrentValue = _GetCurrentAttrValue(iAttrID);
                if (iCalMode == 1)
                {
                    int iResult = iCurrentValue + iParamValue;
                    strValue = iResult.ToString();
                }
                else if (iCalMode == 2)
                {
                    float fResult = iCurrentValue * iParamValue * 0.01f;
                    strValue = fResult.ToString();
                }
            }
            else if (iAddAspect == 3)
            {
                int iEquipValue = _GetEquipAttrValue(iAttrID);
                if (iCalMode == 1)
                {
                    strValue = (iEquipValue + iParamValue).ToString();
                }
                else if (iCalMode == 2)
                {
                    strValue = (iEquipValue * iParamValue * 0.01f).ToString();
                }
            }
            return strValue;
        }
        private int _GetBasicAttrValue(int iAttrID)
        {
            int iValue = 0;
            // IDs of 0 or below skip the query and yield 0. This applies to all three attribute
            // getters.
            if (iAttrID > 0)
            {
                if (mActor.DynamicData.GetBaseValue(iAttrID, out iValue))
                {
                    return iValue;
                }
            }
            return iValue;
        }
        private int _GetCurrentAttrValue(int iAttrID)
        {
            int iValue = 0;
            if (iAttrID > 0)
            {
                if (mActor.DynamicData.GetValue(iAttrID, out iValue))
                {
                    return iValue;
                }
            }
            return iValue;
        }
        private int _GetEquipAttrValue(int iAttrID)
        {
            int iValue = 0;
            if (iAttrID > 0)
            {
                // The gap between current and base attribute is treated as the equipment
                // contribution. Example: current 250 and base 200 give 50.
                iValue = _GetCurrentAttrValue(iAttrID) - _GetBasicAttrValue(iAttrID);
            }
            return iValue;
        }

        private void _SetCharactorInfo()
        {
            // Always resolves the level's main hero, not the actor that triggered the event. If
            // the hero is not found, the previously captured actor and skills stay in place.
            int nMainHeroID=TSingleton<LevelInfoManager>.GetInstance().GetMainHeroID();
            DynamicCharactor actor = DynamicCharactorMgr.GetInstance().FindCharactor(nMainHeroID);
            if (actor != null)
            {
                mActor = actor;
                _SetHeroSkillModelDictionary();
                // Actor data is looked up by the static RoleID. A failed lookup keeps the previous
                // mActorData.
                DynamicCharactorData actorData = TSingleton <DynamicCharactorDataMgr>.GetInstance().GetData(actor.staticData.RoleID);
                if (actorData!=null)
                {
                    mActorData = actorData;
                }
            }
        }

        protected void Show(bool b)
        {
            NGUITools.SetActive(lbSkill_0.gameObject, b);
            NGUITools.SetActive(lbSkill_1.gameObject, b);
            NGUITools.SetActive(lbSkill_2.gameObject, b);
            NGUITools.SetActive(lbSkill_3.gameObject, b);
            NGUITools.SetActive(PSkill.gameObject, b);
        }

        private void _SetHeroSkillModelDictionary()
        {
            if (mActor != null)
            {
                // Rebuilt from scratch on each call so slots from a previous actor do not linger.
                mDicHeroSkillModel.Clear();
                for (int i = 0; i < IndexCount; i++)
                {
                    HeroSkillModel heroSkillModel = mActor.GetSkillModelByIndex(i);
                    if (heroSkillModel != null)
                    {
                        mDicHeroSkillModel.Add(i, heroSkillModel);
                    }
                }
            }
        }

        private void Update()
        {
            // Escape closes the panel only while the platform reports key-back support for this
            // instance, which _OnClickOpen registers and _OnClickClose resets.
            if (ThirdPtfMgr.Instance.IsSupportKeyBack(GetInstanceID()))
            {
                if (Input.GetKeyUp(KeyCode.Escape))
                {
                    _OnClickClose(null);
                }
            }
        }

		private void _Init()
        { 
			Transform root = transform;
            // Child paths under "Position" must exist in the prefab. Find returns null otherwise,
            // and the following member accesses would throw.
            mAnimation = root.Find("Position").animation;
			TransOpen = root.Find("Position/Button_Open");
			BtnOpen = TransOpen.gameObject;

            Transform trans = root.Find("Position/SwitchPanel/Bg");
            if (trans)
            {
                global::UITexture tex = trans.GetComponent<global::UITexture>();
                if (tex != null)
                {
                    // Init hides the background object until the panel is opened.
                    mSkillIntroBg.Init(tex);
                }
            }

            GameObject BG = root.Find("Position/SwitchPanel/Bg").gameObject;
            if (BG != null)
            {
                UIEventListener.Get(BG).onClick = _OnClickClose;
            }

			_InitListener();
            // The panel starts hidden.
            Show(false);       
        }
        
		private void _InitListener()
        {
            TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.HeroInit, _OnCombatStart);
            // Removing before adding keeps the handler from being registered twice for this
            // instance.
            TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.ActiveActorChanged, _OnActiveActorChanged);
            TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.ActiveActorChanged, _OnActiveActorChanged);
		}

        private void _OnActiveActorChanged(object raiser,EventArgs e)
        {
            ActiveActorChangeArgs arg = e as ActiveActorChangeArgs;
            if (arg == null)
            {
                return;
            }

            // Only changes on the player's team with a valid instance ID, whose actor has the
            // NATURAL role type, refresh the captured hero.
            if (arg.TeamID != TSingleton<LevelInfoManager>.GetInstance().PlayerTeamID)
            {
                return;
            }

            if (arg.ActorInstID < 0)
            {
                return;
            }
			
			DynamicCharactor dgo = DynamicCharactorMgr.GetInstance().FindCharactor(arg.ActorInstID);
			if(null != dgo && dgo.staticData.ShowRoleType == evvaRa.Charactor.CharactorDataDefine.EACTORROLETYPE.NATURAL)
            	_SetCharactorInfo();
        }
		
        private void _OnCombatStart(object sender, EventArgs e)
        {	
			// HeroInit is handled once. Until it fires, the open button has no click handler from
			// this class.
			TSingleton<LevelEventManager>.GetInstance().RemoveEventListener(LevelEventDefine.HeroInit, _OnCombatStart);
            if (BtnOpen != null)
			    UIEventListener.Get(BtnOpen).onClick = _OnClickOpen;
            _SetCharactorInfo();
        }
		
        private void _OnNotifyConfirm(object param)
        {
            if (TransOpen != null)
            {
                TransOpen.gameObject.SetActive(true);
                TransOpen.localPosition = vecInitPositon;
            }
        }

		private void _OnClickOpen(GameObject go)
        {
            ThirdPtfMgr.Instance.SetCheckKeyBack(GetInstanceID(), gameObject.name);
            // Descriptions are built at open time, so they reflect the hero's attributes at the
            // moment of clicking.
            Show(true);
            LoadBg();
			UIAnimationHelper.Instance.PlayAnimation(mAnimation,AnimName, true, 1);
            _SetPassiveSkillIcon();
            _SetRealSkillDesc();
            
		}

		private void _OnClickClose(GameObject go)
		{
            ThirdPtfMgr.Instance.ResetKeyCheckOnly(GetInstanceID(),gameObject.name);
            Show(false);
            // Called with the flag false, paired with true on open. The background is unloaded
            // only after the clip's length has elapsed.
            UIAnimationHelper.Instance.PlayAnimation(mAnimation,AnimName, false, 1);
            UnloadBgAfterAnim(mAnimation, AnimName);
		}

        private void LoadBg()
        {
            mSkillIntroBg.Load();
        }

        private void UnloadBgAfterAnim(Animation anim, string animName)
        {
            // If the animation or the named clip is missing, the texture is never unloaded.
            if (anim && anim[animName])
                StartCoroutine(mSkillIntroBg.Unload(anim[animName].length));
        }
    }

    /// <summary>
    /// Owns the background texture of the skill panel, loading it on demand and releasing it after
    /// a delay.
    /// </summary>
    public class SkillIntroBg
    {
        private global::UITexture mTex;

        public void Init(global::UITexture nguiTex)
        {
            mTex = nguiTex;
            HideTexObj();
        }

        //强制显示
        public void Load()
        {
            if (mTex != null)
            {
                mTex.gameObject.SetActive(true);
                // Loads from the file system only when no texture is assigned, so opening again
                // before an unload reuses the current one.
                if (null == mTex.mainTexture)
                {
                    Texture2D tex = (Texture2D)cybeZo.FS.Load("res/Image/BattleView/bg_SkillIntro", typeof(Texture2D));
                    mTex.mainTexture = tex;
                }
            }
        }

        /// <summary>
        /// Waits for delayTime seconds, then detaches the texture, releases it with
        /// Resources.UnloadAsset and hides the object. It must run as a coroutine on a
        /// MonoBehaviour.
        /// </summary>
        public IEnumerator Unload(float delayTime)
        {
            yield return new WaitForSeconds(delayTime);
            if (mTex != null)
            {
                UnityEngine.Texture tex = mTex.mainTexture;
                mTex.mainTexture = null;
                Resources.UnloadAsset(tex);
                HideTexObj();
            }
        }
        private void HideTexObj()
        {
            if (mTex)
            {
                mTex.gameObject.SetActive(false);
            }
        }
    }
}
