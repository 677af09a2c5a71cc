/*
 * Extends XDataTagedStoreItem with skin icon, name, highlight, center-on-click and price
 * references, and binds its GameObject to CodeUpdateManager in Awake.
 */
using UnityEngine;
using selneRo;
namespace selneRo.Project.UIScript{
public class XDataStoreSkinItem : XDataTagedStoreItem
{
	public UITexture heroSkinIcon;
	public UILabel heroSkinName;
	public XDataUIItemHighLight highLight;    //中间的高亮标签
	public UICenterOnClick centerOnClick;//点选 
	public XDataStoreItemPriceInfo priceDisplay; //价格显示
	void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
}
