using UnityEngine;
using selneRo;




namespace selneRo.Project.UIScript
{
/// <summary>
/// Confirmation for buying rebuild materials, with coin and diamond paths and their counts.
/// </summary>
public class XDataWeaponRebuildBuyConfirmPanel : XDataNGUIBasePanel
{
		
	public GameObject objCloseButton; //关闭按钮

	//购买按钮
	public GameObject objCoinBuyButton;//金币购买按钮
	public GameObject objDiamondBuyButton;//钻石购买按钮
	
	//物品标志：金币和道具
	public GameObject objCoinFlag;//金币标志
	public GameObject objPatchFlag;//道具标志


	//根节点：金币和钻石
	public UIGrid rootCoin ;//包含金币购买按钮和名称
	public UIGrid rootMoney;//包含钻石购买按钮和名称

	public UILabel labCoinCount;//购买金币的枚数
	public UILabel labPatchCount;//购买道具的件数
	public UILabel labDiamondCount;//钻石购买价格


	void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}

	

	// Use this for initialization
	void Start () {
	}
}
}
