/*
 * Hero description component that resets itself for the current hero whenever it is enabled and
 * whenever the shown hero changes, and then acts as if its first icon was clicked. On the hero
 * page it also switches to the skin view, loads the hero's default skin and redraws the icons
 * before that click. Other pages get only the click.
 */
using UnityEngine;
using selneRo.GameLogic.GameHallLogic.HeroManagePage;
using selneRo.DataManager.HeroSkins;

namespace selneRo.Project.UIScript
{
	public class HM_HeroDescription: HeroDescription
	{	
		public GameObject objFirstIcon;
				 
		#region 生命周期函数
		protected override void Awake()
		{
			base.Awake();
			// The optional XData component, when present, overrides the inspector values, and this
			// happens after base.Awake has run.
			XDataHM_HeroDescription dataScript = this.GetComponent<XDataHM_HeroDescription>();
			if( dataScript != null)
			{
				this.enabled = dataScript.enabled;
				objFirstIcon = dataScript.objFirstIcon;
				
			}
		}
		
		private void OnEnable()
		{
			if(usePage == UsePageDes.Hero)
			{
				SetShowState(ShowState.Skin);
				
				mCurShowHeroID = cybeZo.TSingleton<HeroManagePageMgr>.GetInstance().CurShowHeroID;
				mCurSkinID= cybeZo.TSingleton<HeroSkinsDataManager>.GetInstance().GetHeroDefaultSkinID(mCurShowHeroID);
				
				ShowHeroIcons(mCurShowHeroID);
			}
			// 设置默认选择英雄
			SetDefaultDisplay();
		}
		
		/// <summary>
		/// 设置默认显示内容
		/// </summary>
		private void SetDefaultDisplay()
		{
			// Acts as a click on the first icon so that something is selected at once.
			// DontRequireReceiver avoids an error when no script handles OnClick.
			objFirstIcon.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		}
		#endregion
					
		#region 重载方法
		
		protected override void OnShowHeroIDChanged(int heroId)
		{
			base.OnShowHeroIDChanged(heroId);
			if(usePage == UsePageDes.Hero)
			{
				SetShowState(ShowState.Skin);
				
				// The hero ID comes from the manager, not from the heroId argument.
				mCurShowHeroID = cybeZo.TSingleton<HeroManagePageMgr>.GetInstance().CurShowHeroID;
				mCurSkinID= cybeZo.TSingleton<HeroSkinsDataManager>.GetInstance().GetHeroDefaultSkinID(mCurShowHeroID);
				
				ShowHeroIcons(mCurShowHeroID);
			}
			// 设置默认选择英雄
			SetDefaultDisplay();
		}
		#endregion
	}
}
