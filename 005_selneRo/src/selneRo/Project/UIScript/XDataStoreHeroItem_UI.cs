/*
 * Holds a hero store entry's three tags, move-in animation, name, half-body, rarity and star
 * textures, mask, buy button and owned mark. It keeps separate normal and special price roots,
 * each paired with its own XDataStoreItemPriceDisplay. Awake binds the GameObject to
 * CodeUpdateManager.
 */
using UnityEngine;
using selneRo;
namespace selneRo.Project.UIScript{
public class XDataStoreHeroItem_UI : MonoBehaviour {
	
	public GameObject objDiscountTag;
	public GameObject objNewTag;
	public GameObject objTimeTag;
	
	public Animation moveInAnim;
	
	public UILabel lbHeroName;//头标签名字
	
	public UITexture texHeroHalfBody; //英雄的半身像
	
	public GameObject objBlueMask;//蓝色遮罩
	public GameObject objBuyButton;//购买按钮
	public GameObject objOwnedMark;//已经拥有的标志
	
	public UITexture texHeroRareLevel; //稀有等级
	public UITexture texHeroStarLevel; //英雄星级
	
	public  GameObject objNormalHeroRoot;//普通英雄价格的根目录
	
	public XDataStoreItemPriceDisplay priceDisplay; //英雄的内购价格显示
	
	public  GameObject objSpecialHeroRoot;//特殊英雄价格的根目录
	
	public XDataStoreItemPriceDisplay specialPriceDisplay; //特殊英雄的内购价格显示	
	void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}

	// Use this for initialization
	void Start () {
	}
}
}
