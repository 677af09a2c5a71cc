/*
 * Holds a skin panel's enter and move-in animations, the page root, the selected skin texture,
 * can-buy and cannot-buy roots, the buy button label, a price display and the return and buy
 * buttons. Awake binds the GameObject to CodeUpdateManager.
 */
using UnityEngine;
using selneRo;
namespace selneRo.Project.UIScript{
public class XDataHeroSkinPanel : XDataNGUIBasePanel
{	
	public Animation enterPageAnim;
	
	public GameObject objRealPage; //真实panel
	
	public Animation moveInAnim;
	
	public UITexture selectSkinPic;
		
	public GameObject objCanBuyRoot;
	public GameObject objCanNotBuyRoot;
	
	public UILabel lbBuyButtonText;
		
	public XDataStoreItemPriceDisplay priceDisplay;
	
	public GameObject objReturnButton;
	public GameObject objBuyButton;
	
	void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
	
	void Start () {}
}
}
