/*
 * Weapon state of the hero manage page. Entering shows the weapon management panel and exiting
 * hides it.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.Project.UIScript
{
	public class HM_WeaponState : HeroManagePageBaseState
	{
		public override HeroManagePageState StateType
		{
			get { return HeroManagePageState.Weapon; }
		}
		
		public override void OnEnter(HeroManagePageState lastState)
		{
			PlayerUIManager.UIManager.Instance.GetPanel<HeroWeaponManagePanel>(UIPrefabManager.UIDefine["HeroWeaponManagePanel"],true).Show();
		}
		
		public override void OnExit(HeroManagePageState nextState)
		{
			PlayerUIManager.UIManager.Instance.GetPanel<HeroWeaponManagePanel>(UIPrefabManager.UIDefine["HeroWeaponManagePanel"],true).Hide();
		}
	}
}
