/*
 * Holds three countdown labels, for limited time, discount and presale, and binds its GameObject
 * to CodeUpdateManager in Awake.
 */
using UnityEngine;
using selneRo;
namespace selneRo.Project.UIScript{
public class XDataStoreItemCountDownDisplay : MonoBehaviour {
	public UILabel lbRemainLimitTime; //限时时间
	public UILabel lbRemainDiscountTime;//折扣时间
	public UILabel lbPresellLimitTime; //预售时间
	
	void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
	
	// Use this for initialization
	void Start () {
	}
}
}
