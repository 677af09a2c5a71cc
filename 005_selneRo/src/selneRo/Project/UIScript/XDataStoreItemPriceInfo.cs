/*
 * Holds price widget roots, button-name labels, presale state objects, a background sprite with
 * cell sizes and a width multiplier, and a label between two prices. Awake binds its GameObject to
 * CodeUpdateManager.
 */
using UnityEngine;
using selneRo;
namespace selneRo.Project.UIScript{
public class XDataStoreItemPriceInfo : MonoBehaviour
{
	public GameObject objCanBuyRoot; //可以购买时--显示价格1或者2
	public UILabel[] btnName; //显示按钮名称
	public GameObject objCanNotBuyRoot; //不可以购买时--显示原因
	public GameObject objOwnedTips; //显示已经购买了的标志
	
	public UILabel lbCanNotBuyReason; //不可购买的原因
	
	public GameObject objOnePriceRoot; //单个价格类型	
	public GameObject objTwoPriceRoot; //双价格类型
	
	public GameObject objPackageLimitIcon;
	
	public GameObject presellState;
	public GameObject presellTimeState;
	
	public UISprite uiBg;//背景
	
	/// <summary>
	/// Both cell sizes default to 0 and WidthMult to 2.0 until the inspector sets them.
	/// </summary>
	public int BgCellHeight = 0;
	public int BgCellWidth = 0;
	
	public UILabel lbAnd;//两种价格中间的连接文字
	
	public float WidthMult = 2.0f;

	public bool checkIsTimeLimitItem;
	
	public bool needCheckUseHero = true;
	
	void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}



}

}
