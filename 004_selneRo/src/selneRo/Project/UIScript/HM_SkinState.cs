/*
 * Skin state of the hero manage page. Entering shows the skin management panel and hides the hero
 * panel's right side, and exiting restores the right side and then hides the skin panel.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.Project.UIScript
{
	public class HM_SkinState : HeroManagePageBaseState
	{
		public override HeroManagePageState StateType
		{
			get { return HeroManagePageState.Skin; }
		}
		
		public override void OnEnter (HeroManagePageState lastState)
		{
			PlayerUIManager.UIManager.Instance.GetPanel<HeroSkinManagePanel>(UIPrefabManager.UIDefine["HeroSkinManagePanel"],true).Show();
			// The right panel stays hidden while the skin panel is up and comes back in OnExit.
			PlayerUIManager.UIManager.Instance.GetPanel<HeroManagePanel>(UIPrefabManager.UIDefine["HeroManagePanel"],true).HideRightPanel();
		}
		
		public override void OnExit (HeroManagePageState nextState)
		{
			PlayerUIManager.UIManager.Instance.GetPanel<HeroManagePanel>(UIPrefabManager.UIDefine["HeroManagePanel"],true).ShowRightPanel();
			PlayerUIManager.UIManager.Instance.GetPanel<HeroSkinManagePanel>(UIPrefabManager.UIDefine["HeroSkinManagePanel"],true).Hide();
		}
	}
}
