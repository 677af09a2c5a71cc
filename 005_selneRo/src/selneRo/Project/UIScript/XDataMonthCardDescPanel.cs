/*
 * Holds a month-card icon and description label and binds its GameObject to CodeUpdateManager in
 * Awake.
 */
using UnityEngine;
using selneRo;
namespace selneRo.Project.UIScript{
public class XDataMonthCardDescPanel : XDataNGUIBasePanel
{	
	public UITexture sprMonthCardIcon;
	public UILabel lbMonthCardDesc;
		
	
	void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
}
