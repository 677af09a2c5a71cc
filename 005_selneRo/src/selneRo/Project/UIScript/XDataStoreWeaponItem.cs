/*
 * Extends XDataTagedStoreItem with weapon icon, name, highlight, center-on-click, price and
 * rebuild-button references, and binds its GameObject to CodeUpdateManager in Awake.
 */
using UnityEngine;
using selneRo;
namespace selneRo.Project.UIScript{
public class XDataStoreWeaponItem : XDataTagedStoreItem
{
	public UITexture weaponIcon; //武器的图标
	public UILabel weaponName;	//武器的名字
	
	public XDataUIItemHighLight highLight;//高亮交给他自己来做吧。	
	public UICenterOnClick centerOnClick;
	
	public XDataStoreItemPriceInfo priceDisplay;
	
	/// <summary>
	/// 改造武器按钮
	/// </summary>
	public GameObject WeaponRebuildButton ;//改造按钮
	void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}

}
