/*
 * Holds an array of XDataWeaponAttributePanel references and binds its GameObject to
 * CodeUpdateManager in Awake.
 */
using UnityEngine;
using selneRo;




namespace selneRo.Project.UIScript
{
public class XDataWeaponRebuildConfirmPanel : XDataNGUIBasePanel
{
	//武器改造提交界面有
	public XDataWeaponAttributePanel[]  attributePanelList;
	
	void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}

	// Use this for initialization
	void Start () {
	}
}
}
