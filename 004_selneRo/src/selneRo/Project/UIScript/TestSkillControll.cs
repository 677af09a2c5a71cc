/*
 * A debug control panel. Its button handlers open and close test panels, toggle collider display
 * and attack mode, spawn soldiers, raise the active hero's stats, clear skill cooldowns and freeze
 * a teammate. Awake sets the effects controller's FXBaddish to FXBadd_FreeAll. Start subscribes
 * OnActiveHero to the player-hero event so that curHero follows the current hero, and the stat and
 * cooldown handlers act on curHero. OnDestroy sets curHero back to null.
 */
using UnityEngine;
using PlayerUIManager;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.GameLogic.Helper;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using cybeZo;
using evvaRa;
using evvaRa.Charactor;
using selneRo.Project.Assets.Scripts.LevelScript.Actor.Actor;
using galvaTra.FX;

using galvaTra.Charactor;

namespace selneRo.Project.UIScript
{
	public class TestSkillControll : MonoBehaviour {

        int times;
        DynamicCharactor curHero;
		
		//组件挂载时调用
		void Awake(){
            FXController.GetInstance().FXBaddish = evvaRa.FX.FXData.FXBadd.FXBadd_FreeAll;
		}
	
		// Use this for initialization
		void Start () {

            // curHero stays null until this event fires. The OnClickAdd handlers need it to be
            // set, while ResetSKillCD returns early without it.
            BvEventProcess.Instance.onPlayerHeroActive += OnActiveHero;

		}
		
		void OnClickResetHero()
		{
			TestSkillPanel testSkillpanel_ = PlayerUIManager.UIManager.Instance.GetPanel<TestSkillPanel>("UIPrefab/SkilltestPanel", true);
			testSkillpanel_.Show();
		}

        void OnClickSwtichCollider()
        {
            // Both toggles write to the same Btn1/Label child, so the label shows the text of
            // whichever toggle was pressed last.
            UILabel mlabel = transform.FindChild("Btn1/Label").GetComponent<UILabel>();
            if (LevelInfoManager.GetInstance().bShowAIobjectCollider == false)
            {
                LevelInfoManager.GetInstance().bShowAIobjectCollider = true;
                mlabel.text = "显示碰撞体";
            }
            else
            {
                LevelInfoManager.GetInstance().bShowAIobjectCollider = false;
                mlabel.text = "隐藏碰撞体";
            }

        }

        void OnClickSwtichAttack()
        {
            UILabel mlabel = transform.FindChild("Btn1/Label").GetComponent<UILabel>();
            // Any mode other than EASTWOOD switches to EASTWOOD, so after the first press the
            // toggle flips between just these two modes.
            if (DefaultSettingDefine.AttackStateType == ATTACK_ST.ATTACK_ST_EASTWOOD)
            {
                DefaultSettingDefine.AttackStateType = ATTACK_ST.ATTACK_ST_GENERAL;
                mlabel.text = "普通模式";
            }
            else
            {
                DefaultSettingDefine.AttackStateType = ATTACK_ST.ATTACK_ST_EASTWOOD;
                mlabel.text = "伊斯特模式";
            } 

        }

		void OnClickResetHeroOK(){
			
		}

		void OnClickResetAddEnemySolider(){
            // In the ResourcesTest scene, one soldier spawns at each of the points 3 through 7. In
            // any other scene, AddRole is called once with 31001, 4, 2, 2.
            if (Application.loadedLevelName == "ResourcesTest")
            {
                CreateSodiler(3);
                CreateSodiler(4);
                CreateSodiler(5);
                CreateSodiler(6);
                CreateSodiler(7);
            }
            else
            {
                DynamicCharactor enemyCharactor_ = CharactorHelper.AddRole(31001, 4, 2, 2);
            }
		}

        void OnClickResetAddSelfSolider(){
            // Uses the same 31001 as the enemy spawn but with the arguments 3, 1, 1; the returned
            // character is not used.
            DynamicCharactor enemyCharactor_ = CharactorHelper.AddRole(31001, 3, 1, 1);
		}

		void OnClickResetHeroCANCEL(GameObject go){
			TestSkillPanel testSkillpanel_ = PlayerUIManager.UIManager.Instance.GetPanel<TestSkillPanel>("UIPrefab/SkilltestPanel", true);
			testSkillpanel_.Hide();					
		}

		void OnClickSetLv(){
			TestLevelPanel levelpanel_ = PlayerUIManager.UIManager.Instance.GetPanel<TestLevelPanel>("UIPrefab/LeveltestPanel", true);
			levelpanel_.Show();
		}

		void OnClickSetLvOK(){
			TestLevelPanel levelpanel_ = PlayerUIManager.UIManager.Instance.GetPanel<TestLevelPanel>("UIPrefab/LeveltestPanel", true);
			levelpanel_.Hide();		
		}

		void OnClickSetLvCANCEL(){
			TestLevelPanel levelpanel_ = PlayerUIManager.UIManager.Instance.GetPanel<TestLevelPanel>("UIPrefab/LeveltestPanel", true);
			levelpanel_.Hide();	
		}

		void OnClickAddHp(){
            // ModifyCurrentValue takes a function of the current value; each of these handlers
            // adds 10000 to one attribute.
            curHero.DynamicData.ModifyCurrentValue((int)eTASK_ATTR.CHARATTR_HP, (iCurrent) => iCurrent + 10000);			
		}

		void OnClickAddXp(){
            curHero.DynamicData.ModifyCurrentValue((int)eTASK_ATTR.CHARATTR_XP, (iCurrent) => iCurrent + 10000);	
		}

		void OnClickAddMp(){
            curHero.DynamicData.ModifyCurrentValue((int)eTASK_ATTR.CHARATTR_SP, (iCurrent) => iCurrent + 10000);	
		}

		void OnClickAddExp(){
            curHero.DynamicData.ModifyCurrentValue((int)eTASK_ATTR.CHARATTR_EXP, (iCurrent) => iCurrent + 10000);		
		}

        void ResetSKillCD()
        {
            List<int> skillIds = new List<int>();
            if (null == curHero || null == curHero.staticData)
            {
                return;
            }
            // The predicate accepts every key, so skillIds receives all keys that
            // GetKeyExtraDataByFun yields from the hero's static data. Ids with no skill model are
            // skipped.
            curHero.staticData.GetKeyExtraDataByFun((value) => true , skillIds);
            for (int i = 0; i < skillIds.Count; i++)
            {
                int skillId = skillIds[i];
                HeroSkillModel skill = curHero.GetSkillModelBySkillID(skillId);
                if (null == skill)
                {
                    continue;
                }
                // Zeroing the cooldown and setting CurReleaseTime back to MaxReleaseTime makes the
                // skill usable at once.
                skill.cdTime = 0.0f;
                skill.CurReleaseTime.Value = skill.MaxReleaseTime.Value;
            }
        }

        void FreezeHero()
        {
            int activeHeroId = LevelInfoManager.GetInstance().GetTeamActiveHeroID(2);
            DynamicCharactor teammateHero = DynamicCharactorMgr.GetInstance().FindCharactor(activeHeroId);
            if (null == teammateHero)
            {
                return;
            }
            // times switches the constraint on each call. Even counts freeze all movement and
            // rotation, and odd counts freeze rotation only, so the first call fully freezes the
            // hero returned for argument 2. times increases only when that hero is found.
            if (times % 2 == 0)
            {
                teammateHero.SetConstraint(RigidbodyConstraints.FreezeAll);
            }
            else 
            {
                teammateHero.SetConstraint(RigidbodyConstraints.FreezeRotation);
            }
            times++;
        }

        void OnActiveHero(DynamicCharactor hero)
        {
            // A null hero leaves the previous curHero in place.
            if (null == hero)
            {
                return;
            }
            curHero = hero;
        }
        void OnDestroy()
        {
            curHero = null;
        }

        void CreateSodiler(int spawnPoint)
        {
            DynamicCharactor enemyCharactor_ = null;
            enemyCharactor_ = CharactorHelper.AddRole(31001, spawnPoint, spawnPoint, 2);

            // Each spawned soldier has its Dead state parameter set to false right after it is
            // created.
            enemyCharactor_.SetState((uint)FSMParameter.Dead, false);
        }
	}	
}
