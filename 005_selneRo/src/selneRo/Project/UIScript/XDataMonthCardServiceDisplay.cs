/*
 * Holds a remaining-time label, active and inactive markers and a service type, and binds its
 * GameObject to CodeUpdateManager in Awake.
 */
using UnityEngine;
using selneRo;
namespace selneRo.Project.UIScript{
public class XDataMonthCardServiceDisplay : MonoBehaviour {
	public UILabel lbRemainTime; //显示服务剩余时间
	public GameObject haveTag; //激活时显示
	public GameObject noHaveTag; //未激活显示
	
	/// <summary>
	/// Defaults to Power unless the inspector sets another value.
	/// </summary>
	public XMonthCardServiceType serviceType = XMonthCardServiceType.Power;
	
	void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
}
