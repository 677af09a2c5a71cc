/*
 * Holds a price widget's can-buy, cannot-buy and owned roots, a reason label, and one-price and
 * two-price roots with their icon and value labels. It also has three flags and a package-limit
 * icon. Awake binds the GameObject to CodeUpdateManager.
 */
using UnityEngine;
using selneRo;
namespace selneRo.Project.UIScript{
public class XDataStoreItemPriceDisplay : MonoBehaviour {
	public GameObject objCanBuyRoot; //可以购买时--显示价格1或者2
	public GameObject objCanNotBuyRoot; //不可以购买时--显示原因
	public GameObject objOwnedTips; //显示已经购买了的标志
	
	public UILabel lbCanNotBuyReason; //不可购买的原因
	
	public GameObject objOnePriceRoot; //单个价格类型	
	public GameObject objTwoPriceRoot; //双价格类型
	
	public UISprite sprOnePrice_PriceIcon; //单个类的价格的图标
	public UILabel lbOnePrice_PriceNum;//单类价格数值

	public UILabel lbTwoPrice_DiamondNum; //第二种类型，钻石价格数值
	public UILabel lbTwoPrice_GoldNum; //第二种类型，金币价格数值
	
	public bool checkIsTimeLimitItem;
	
	/// <summary>
	/// Defaults to true, while checkIsTimeLimitItem and packageLimitUseIcon default to false.
	/// </summary>
	public bool needCheckUseHero = true;

	public bool packageLimitUseIcon;//显示packagelimitnumber还是显示图片 主要解决日语的显示问题

	public GameObject objPackageLimitIcon;
	
	void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}

	void Start () {}
}
}
