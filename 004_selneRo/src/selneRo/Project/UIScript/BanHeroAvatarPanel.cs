namespace selneRo.Project.UIScript
{
	using UnityEngine;
	using UnityEngine.Events;
    using selneRo.GameLogic.GameHallLogic.SelectHero;

	/// <summary>
	/// 选将界面-我方/敌方-禁用英雄-单个
	/// </summary>
	public class BanHeroAvatarPanel : SelectHeroAvatarPanel
	{
	
	}
}
