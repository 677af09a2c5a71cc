/*
 * Weapon tab of the hero manage page. On Show, and on shown hero changes while it is visible, it
 * chooses between a single default weapon item and the weapon list with its description area. It
 * subscribes to the hero manager in Initialize and unsubscribes in OnDestroy.
 */
using UnityEngine;
using selneRo.GameLogic.GameHallLogic.HeroManagePage;
using selneRo.DataManager.HeroSkins;
using selneRo.DataManager.WeaponData;

namespace selneRo.Project.UIScript
{
	public class HeroWeaponManagePanel: NGUIBasePanel
	{
		/// <summary>The weapon list's logic, which its object's placeholder binds as that object wakes (after this Awake).</summary>
		public HeroAvatarView heroWeaponView { get { return mHeroWeaponViewObj == null ? null : mHeroWeaponViewObj.GetComponent<HeroAvatarView>(); } }
		private GameObject mHeroWeaponViewObj;
		public GameObject objDefaultWeaponItem;
		public GameObject objWeaponDescRoot;
				
		#region 生命周期函数
		protected override void Awake()
		{
			// Fields from the optional XData component are copied before base.Awake runs. The
			// weapon view is kept as a GameObject and looked up on demand.
			XDataHeroWeaponManagePanel dataScript = this.GetComponent<XDataHeroWeaponManagePanel>();
			if( dataScript != null)
			{
				this.enabled = dataScript.enabled;
				mHeroWeaponViewObj = dataScript.heroWeaponView.gameObject;
				objDefaultWeaponItem = dataScript.objDefaultWeaponItem;
				objWeaponDescRoot = dataScript.objWeaponDescRoot;
				
			}
			base.Awake();
		}
		
		protected override void Initialize()
		{
			base.Initialize();
			AddListener();
		}
		
		private void AddListener()
		{
			cybeZo.TSingleton<HeroManagePageMgr>.GetInstance().onShowHeroIDChanged += OnShowHeroIDChanged;
		}
		
		private void RemoveListener()
		{
			cybeZo.TSingleton<HeroManagePageMgr>.GetInstance().onShowHeroIDChanged -= OnShowHeroIDChanged;
		}
		
		protected override void OnDestroy()
		{
			RemoveListener();
			base.OnDestroy();
		}
		
		public override void Show()
		{
			base.Show();
			
			ShowWeapon();
		}
		
		public override bool Hide()
		{
		    return base.Hide();
		}
		
		private void ShowWeapon()
		{
			int heroId = cybeZo.TSingleton<HeroManagePageMgr>.GetInstance().CurShowHeroID;
			
			int [] weapons = WeaponHelper.GetWeaponsByHeroID(heroId);
			
			// A hero with no weapon array, or with at most one entry, gets the default view. For
			// example, one weapon shows objDefaultWeaponItem and hides the list, while two or more
			// hide it and show the list for heroId.
			bool showDefault = (weapons == null) || (weapons.Length <= 1);
				
			if(showDefault)
			{
				if(objDefaultWeaponItem)
				{
					objDefaultWeaponItem.SetActive(true);
				}
				if(objWeaponDescRoot)
				{
					objWeaponDescRoot.SetActive(false);
				}
				// Each heroWeaponView access runs a GetComponent lookup and yields null when no
				// view object was bound.
				if(heroWeaponView)
				{
					heroWeaponView.Hide();
				}
			}
			else
			{
				if(objDefaultWeaponItem)
				{
					objDefaultWeaponItem.SetActive(false);
				}
				if(objWeaponDescRoot)
				{
					objWeaponDescRoot.SetActive(true);
				}
				if(heroWeaponView)
				{
					heroWeaponView.Show(heroId);
				}
			}
		}
		#endregion
				
		#region 事件监听
		void OnShowHeroIDChanged(int heroId)
		{
			// A hidden panel skips the refresh; Show redraws for the current hero anyway.
			if(this.IsShow)
			{
				ShowWeapon();
			}
		}
		
		#endregion
	}
}
