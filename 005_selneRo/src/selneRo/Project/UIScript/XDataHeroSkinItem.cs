/*
 * Holds one hero skin entry: an icon and name, three tag objects, a highlight, a center-on-click
 * component and a price widget. Awake binds its GameObject to CodeUpdateManager.
 */
using UnityEngine;
using selneRo;
namespace selneRo.Project.UIScript{
public class XDataHeroSkinItem : MonoBehaviour
{
	public UITexture heroSkinIcon;
	public UILabel heroSkinName;
	public GameObject objDiscountTag;
	public GameObject objNewTag;
	public GameObject objTimeTag;
	public XDataUIItemHighLight highLight;    //中间的高亮标签
	public UICenterOnClick centerOnClick;//点选 
	public XDataStoreItemPriceInfo priceDisplay; //价格显示
	
	void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
	// Use this for initialization
	void Start () {
	}
}

}
