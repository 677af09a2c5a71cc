/*
 * Holds a month-card icon, a description label and a price icon and label, and binds its
 * GameObject to CodeUpdateManager in Awake.
 */
using UnityEngine;
using selneRo;

public class XDataBuyMonthCardPanel : XDataNGUIBasePanel
{	
	public UITexture sprMonthCardIcon;
	public UILabel lbMonthCardDesc;
	#region My Code

    public UISprite sprPriceIcon;
    public UILabel lbMoneyPrice;
    #endregion
	
	void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
