/*
 * Talent state of the hero manage page. Entering shows the talent management panel and exiting
 * hides it, with the base hook called first each time. Update only passes through to the base.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.Project.UIScript
{
	public class HM_TalentState : HeroManagePageBaseState
	{
		public override HeroManagePageState StateType
		{
			get { return HeroManagePageState.Talent; }
		}
		
		public override void OnEnter(HeroManagePageState lastState)
		{
			base.OnEnter(lastState);
			PlayerUIManager.UIManager.Instance.GetPanel<HeroTalentManagePanel>(  UIPrefabManager.UIDefine["HeroTalentManagePanel"],true).Show();
		}
		
		public override void OnExit(HeroManagePageState nextState)
		{
			base.OnExit(nextState);
			PlayerUIManager.UIManager.Instance.GetPanel<HeroTalentManagePanel>( UIPrefabManager.UIDefine["HeroTalentManagePanel"],true).Hide();
		}
		
		public override void Update()
		{
			base.Update();
		}
	}
}
