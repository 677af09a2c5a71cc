/*
 * Describes one store page by its type, animation, enter and exit clip names and roots, and binds
 * its GameObject to CodeUpdateManager in Awake.
 */
using UnityEngine;
using selneRo;
namespace selneRo.Project.UIScript{
public class XDataStoreSubPage : MonoBehaviour {
	public StoreUIDefine.PageType pageType;
	public Animation pageAnim;
	/// <summary>
	/// These are default clip names; the inspector can set others for each page.
	/// </summary>
	public string strEnterAnimName = "StorePageAnimation";
	public string strExitAnimName = "StorePageBackAnimation";
	public GameObject objPageRoot; //当前page根对象
	public Transform itemRoot;//做个区分，不随意变动不需要动态加入对象的区域。
	
	void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
}
