/*
 * Fills the weapon detail area with the data of whichever weapon HM_WeaponSelection reports as
 * selected. It builds the attribute list in Start, subscribes to selections, and unsubscribes in
 * OnDestroy. A weapon whose AttributeLv is 1 gets a text description. Any other weapon gets a main
 * attribute item plus a list of sub attributes, both computed for the hero the manager currently
 * shows.
 */
using UnityEngine;
using selneRo.GameLogic.GameHallLogic.HeroManagePage;
using selneRo.DataManager.HeroSkins;
using selneRo.Project.Assets.Scripts.Prop.GameProp;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;
using selneRo.DataManager.WeaponData;
using System.Collections.Generic;

namespace selneRo.Project.UIScript
{
	public class HM_WeaponDescription: MonoBehaviour
	{
		public UILabel  Desc;
		public Transform weaponAttrRoot;
		public WeaponShowAttrItem weaponMainAttr;
		
		//武器属性List
		private DragPanelManager mWeaponAttrDragPanel;
		
		private void Awake ()
		{
			// The optional XData component supplies the fields. The main attribute item is taken
			// from the GameObject that XData refers to.
			XDataHM_WeaponDescription dataScript = this.GetComponent<XDataHM_WeaponDescription>();
			if( dataScript != null)
			{
				this.enabled = dataScript.enabled;
				Desc = dataScript.Desc;
				weaponAttrRoot = dataScript.weaponAttrRoot;
				weaponMainAttr = dataScript.weaponMainAttr.GetComponent<WeaponShowAttrItem>();
				
				
			}
		}
		
		#region 生命周期函数
		private void Start()
		{
			InitComponent();
			InitEvent();
		}
		
		private void OnDestroy()
		{
			RemoveEvent();
		}
		#endregion
		
		private void InitComponent()
		{
			// The list is built on weaponAttrRoot and is filled later by UpdateItems in
			// ShowDescription.
			mWeaponAttrDragPanel = new DragPanelManager(weaponAttrRoot);
		}
		
		private void InitEvent()
		{
			HM_WeaponSelection.AddSelectionListener(OnWeaponItemSelected);
		}
		
		
		private void RemoveEvent()
		{
			// Unregistering keeps selections from reaching this component after it has been
			// destroyed.
			HM_WeaponSelection.RemoveSelectionListener(OnWeaponItemSelected);
		}
		
		private void OnWeaponItemSelected(int cur, int last)
		{
			// Only the new selection matters; the previous ID is ignored.
			int weaponId = cur;
			ShowDescription(weaponId);
		}
		
		private void ShowDescription(int weaponId)
		{	
			WeaponData weaponData = cybeZo.TSingleton<WeaponeDataManager>.GetInstance().GetDataByID(weaponId);
			
			if(weaponData == null)
			{
				// An unknown weapon ID leaves the current display as it is.
				Debug.LogError("Can not get data : " + weaponId);
				return ;
			}
			
			int heroid = cybeZo.TSingleton<HeroManagePageMgr>.GetInstance().CurShowHeroID;
			
			WeaponShowParam mianAttr = new WeaponShowParam();
			// Both attribute sets are computed up front for the shown hero, but only the else
			// branch uses them.
			WeaponHelper.GetWeaponMainAttr(weaponData.AttributeId, heroid,ref mianAttr);
			
			List<WeaponShowParam> subAttrList = new List<WeaponShowParam>();
			subAttrList = WeaponHelper.GetWeaponSubAttrList(weaponData.AttributeId, heroid); 
		
			// 如果是默认的武器，则没有属性
			int weaponid = selneRo.DataManager.WeaponData.WeaponHelper.GetHeroDefaultWeaponID(heroid);
			// For AttributeLv 1 the text comes from the BattleProp of the hero's default weapon,
			// not of the selected weapon. If there is no such prop, Desc keeps its earlier text.
			if(weaponData.AttributeLv == 1)
			{
				if(weaponMainAttr)
				{
					NGUITools.SetActive(weaponMainAttr.gameObject, false);
				}
				if(weaponAttrRoot != null)
				{
					NGUITools.SetActive(weaponAttrRoot.gameObject, false);
				}		
				if(Desc != null)
				{
					NGUITools.SetActive(Desc.gameObject, true);
				}
				
				BattleProp prop = cybeZo.TSingleton<BattlePropManager>.GetInstance().GetData(weaponid);
				if(prop != null)
				{	
					Desc.text = prop.Description;
				}
			}
			else
			{
				if(weaponMainAttr)
				{
					NGUITools.SetActive(weaponMainAttr.gameObject, true);
					weaponMainAttr.UpdateItemInfo(mianAttr);
				}
				if(Desc != null)
				{
					NGUITools.SetActive(Desc.gameObject, false);
				}
				if(weaponAttrRoot != null)
				{
					NGUITools.SetActive(weaponAttrRoot.gameObject, true);
					
				}
					
				// The list is refilled with one WeaponShowAttrItem per sub attribute, and its
				// scroll position is then reset.
				mWeaponAttrDragPanel.UpdateItems<WeaponShowParam>("WeaponShowAttrItem", subAttrList);
				mWeaponAttrDragPanel.ResetPanelPosition();
			}
		}
	}
}
