/*
 * Holds a hero store entry's tag objects (discount, new, time, trial download, trial remaining,
 * inside discount, presale, presale limit) and move-in animation. It also holds name, half-body,
 * rarity and star references, a mask, a buy button, an owned mark, a price root and a price
 * widget. Awake binds the GameObject to CodeUpdateManager.
 */
using UnityEngine;
using selneRo;
namespace selneRo.Project.UIScript{
public class XDataStoreHeroItemInfo_UI : MonoBehaviour {
	
	public GameObject objDiscountTag;
	public GameObject objNewTag;
	public GameObject objTimeTag;
	public GameObject objTryDownTag; //限时试用下载
	public GameObject objTryUpTag; //限时试用剩余
	public GameObject objInsideDiscountTag; //内部限时
	public GameObject presellTag; //预售
	public GameObject presellLimitTimeTag; //预售限时

	public Animation moveInAnim;
	
	public UILabel lbHeroName;//头标签名字
	
	public UITexture texHeroHalfBody; //英雄的半身像
	
	public GameObject objBlueMask;//蓝色遮罩
	public GameObject objBuyButton;//购买按钮
	public GameObject objOwnedMark;//已经拥有的标志

	public UITexture texHeroRareLevel; //稀有等级
	public UITexture texHeroStarLevel; //英雄星级
	
	public  GameObject objNormalHeroRoot;//普通英雄价格的根目录
	
	/// <summary>
	/// Uses XDataStoreItemPriceInfo, while XDataStoreHeroItem_UI uses XDataStoreItemPriceDisplay.
	/// </summary>
	public XDataStoreItemPriceInfo priceDisplay; //英雄的内购价格显示
	
	void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}

	// Use this for initialization
	void Start () {
	}
}
}
