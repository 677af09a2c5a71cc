using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
	/// <summary>
	/// Purchase confirmation panel shared by heroes, skins, weapons, gems and decorations; each
	/// item kind has its own root object.
	/// </summary>
	public class XDataStoreBuyConfirmPanel : XDataNGUIBasePanel
	{
		public TweenAlpha twnAlpha;//入场透明度变化
		
		//订单界面上的数据
		public GameObject objOneButtonRoot;//单按钮订单
		/// <summary>
		/// One-button and two-button orders use separate roots, each with its own price labels and
		/// buy buttons.
		/// </summary>
		public GameObject objTwoButtonRoot;//双按钮订单
		
		//购买英雄界面上的元素数据

		public GameObject objHeroRoot; // 英雄界面根对象
		/// <summary>
		/// One root is provided per item kind, so each kind has its own branch of the layout.
		/// </summary>
		public GameObject objSkinRoot; // 皮肤界面根对象 
		public GameObject objWeaponRoot; // 武器界面根对象
		public GameObject objGemRoot;
		
		public UILabel lbHeroName;//英雄的名字
		public UILabel lbSkinHeroName; //英雄皮肤对应的英雄名字
		public UILabel lbSkinName; //英雄皮肤名字
		public UILabel lbWeaponName;//武器名字
		
		public UITexture texHalfBody;//英雄皮肤半身像
		public UITexture texWeaponIcon;//武器图片
		
		/// <summary>
		/// This icon goes only with the one-button price; the two-button layout uses the two labels
		/// below instead.
		/// </summary>
		public UISprite sprOneButtonPriceIcon; //单按钮价格的货币图标，和单按钮对应
		public UILabel lbOneButtonPrice;//单按钮订单上的价格
		/// <summary>
		/// The suffixes show the currency order: the diamond price comes first and the gold price
		/// second.
		/// </summary>
		public UILabel lbTwoButtonPrice_Diamond;//双按钮订单上的价格0
		public UILabel lbTwoButtonPrice_Gold;//双按钮订单上的价格1
		
		//执行命令的按钮
		public GameObject objCloseButton;//关闭按钮
		/// <summary>
		/// Button 0 belongs to the one-button layout, and buttons 1 and 2 to the two-button layout,
		/// in the same order as the diamond and gold labels.
		/// </summary>
		public GameObject objBuyButton_0;//单按钮购买
		public GameObject objBuyButton_1;//双按钮购买0；
		public GameObject objBuyButton_2;//双按钮购买1；
		
		//decoration相关
		public GameObject objDecorationRoot;//装扮
		public UILabel lbDecorationName;//装扮名称。
		
		/// <summary>
		/// Decorations come in three frame kinds, and each has its own root and texture below.
		/// </summary>
		public GameObject objHeadFrameRoot;//头像框
		public GameObject objLoadingFrameRoot;//加载界面头像
		public GameObject objTianTiFrameRoot;//天梯头像框
		
		public UITexture texHeadFrame;//头像框
		public UITexture texLoadingFrame;//加载界面头像图
		public UITexture texTianTiFrame;//天梯背景图
		
		public GameObject objEffectRoot;
		
		//购买英雄和武器信息
		public UILabel description;//信息描述
		public UILabel WeaponLv;//武器等级

		public XDataStoreItemPriceInfo priceDisplay;

		/// <summary>
		/// Presale fields: a tag object and a label for the time the presale ends.
		/// </summary>
		public GameObject presellDescTag;
		public UILabel onsellTime; //预售结束时间
		void Awake()
		{
			SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
		}

		// Use this for initialization
		void Start () {
		}
	}
}
