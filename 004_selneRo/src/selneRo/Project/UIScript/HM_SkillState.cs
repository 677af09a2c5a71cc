/*
 * Skill state of the hero manage page, which HeroManagePageStateMgr builds the first time it is
 * needed. Entering shows the skill management panel and exiting hides it.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.Project.UIScript
{
	public class HM_SkillState:HeroManagePageBaseState
	{
		public override HeroManagePageState StateType
		{
			get { return HeroManagePageState.Skill; }
		}
		
		public override void OnEnter(HeroManagePageState lastState)
		{
			PlayerUIManager.UIManager.Instance.GetPanel<HeroSkillManagePanel>(UIPrefabManager.UIDefine["HeroSkillManagePanel"],true).Show();
		} 
		
		public override void OnExit(HeroManagePageState nextState)
		{
			PlayerUIManager.UIManager.Instance.GetPanel<HeroSkillManagePanel>(UIPrefabManager.UIDefine["HeroSkillManagePanel"],true).Hide();
		}
	}
}
