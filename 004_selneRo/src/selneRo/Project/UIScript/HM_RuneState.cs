/*
 * Rune state of the hero manage page. Entering shows the gem management panel and exiting hides
 * it, with the base hook called first each time. Update only passes through to the base.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.Project.UIScript
{
	 public class HM_RuneState : HeroManagePageBaseState
	{	
		public override HeroManagePageState StateType
		{
			get { return HeroManagePageState.Rune; }
		}
		
		public override void OnEnter(HeroManagePageState lastState)
		{
			base.OnEnter(lastState);
			
			PlayerUIManager.UIManager.Instance.GetPanel<HeroGemManagePanel>(UIPrefabManager.UIDefine["HeroGemManagePanel"],true).Show();
		}
		
		public override void OnExit(HeroManagePageState nextState)
		{
			base.OnExit(nextState);
			PlayerUIManager.UIManager.Instance.GetPanel<HeroGemManagePanel>(UIPrefabManager.UIDefine["HeroGemManagePanel"],true).Hide();
        
		}
		
		public override void Update()
		{
			base.Update();
		}
	}
}
