/*
 * Holds a skin store entry's two price roots with their icon and value labels, three tags, a
 * move-in animation, hero and skin names, a half-body texture, a buy button, and owned and
 * need-hero tips. Awake binds the GameObject to CodeUpdateManager.
 */
using UnityEngine;
using selneRo;
namespace selneRo.Project.UIScript{
public class XDataStoreSkinItem_UI : MonoBehaviour {
	
	public GameObject objPriceRoot1;
	public GameObject objPriceRoot2;
	public UISprite sprPrice1_Icon;//价格1图标
	public UILabel lbPrice1_Num;//价格1数值

	public UILabel lbPrice2_Diamond;//价钱二钻石
	public UILabel lbPrice2_Gold;//价钱二金币
	

	public GameObject objDiscountTag;
	public GameObject objNewTag;
	public GameObject objTimeTag;
	
	public Animation moveInAnim;
	
	public UILabel lbHeroName;
	public UILabel lbSkinName;
	
	public UITexture texSkinHalfBody; //英雄的半身像
	
	public GameObject objBuyButton;
	
	public GameObject objOwnedTips;
	
	public GameObject objNeedHeroTips; 
	void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
}
