/*
 * Sets up the guided battle by running fixed steps in order: it puts the combat data into the
 * guild map mode first, initializes skill and normal-attack button handling, sets hero 214 as the
 * first selected hero and creates it, initializes every skill button component under the 2D UI
 * root, and finally raises the begin-create-actor level event.
 */
using UnityEngine;
using cybeZo;

using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.GameLogic.Helper;
using selneRo.Project.UIScript;

/// <summary>
/// 新手操作引导推关的创建器类,
/// 负责引导相关对象的创建(本地角色，技能按钮初始化)
/// </summary>
public class GuildCreator : MonoBehaviour 
{
	//各个对象间的交互接口
    private void OnNotifyStartCreate()
    {
        //1.设置战斗地图模式(必须先做)
        TSingleton<CombatDataRemoteManager>.GetInstance().MapMode = CombatMapMode.CombatMap_Guild;
        
        //2.初始化按钮的逻辑(技能和普攻)
        SkillButtonPressEffect.Instance.init();

		//3.创建本地角色
		TSingleton<UserData>.GetInstance().selectedheroList[0] = 214;
        // The hero id passed here matches the one stored in selectedheroList[0] just above, so the
        // two values must be changed together.
        GuideCharactorHelper.CreateHero(214, 1, 1, 1, "214_Guilder");

        //直接获取NGUI对象并对其初始化
        GameObject go = GameObject.Find("UI Root (2D)");
        // If the UI root is not found, no skill component is initialized, but the
        // begin-create-actor event below is still raised.
        if (go != null)
        {
            SkillButtonController[] arr = go.GetComponentsInChildren<SkillButtonController>();
            foreach (SkillButtonController s in arr)
            {
                s.InitSkill();
            }
            BvSkillLevelUp[] arrLevelUp = go.GetComponentsInChildren<BvSkillLevelUp>();
            foreach (BvSkillLevelUp s in arrLevelUp)
            {
                s.InitSkill();
            }
            SkillButtonOperate[] arrOp = go.GetComponentsInChildren<SkillButtonOperate>();
            foreach (SkillButtonOperate s in arrOp)
            {
                s.InitSkill();
            }
        }

		//4.最后
        TSingleton<LevelEventManager>.GetInstance().RaiseEvent(LevelEventDefine.Event_BeginCreateActor, null, null);    
      }
}
