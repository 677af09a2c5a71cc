/*
 * Extends XDataSubPagePanel with a popup list, five sub-page references, four page animations and
 * a tab array, and binds its GameObject to CodeUpdateManager in Awake.
 */
using UnityEngine;
using selneRo;


namespace selneRo.Project.UIScript{
public class XDataStorePanel : XDataSubPagePanel {

	//tab管理
	private const int mSubPageCount = 5;
	
	public XDataStorePopupMenuPanel popupList;
	
	//各个子页面
	public XDataStoreSubPage storeHeroPage; // 英雄page panel
	public XDataStoreSubPage storeRunePage; // 符文panel
	public XDataStoreSubPage storeDecorationPage; // 装扮panel
	public XDataTreasurePanel treasurePanel; // 宝物panel
	public XDataStoreSubPage storeMonthCardPage; // 月卡界面
	
	//每个page的动画
	public Animation heroPageAnim;
	public Animation runePageAnim;
	public Animation decorationPageAnim;
	public Animation treasurePageAnim;
	
	/// <summary>
	/// Sized by mSubPageCount, which is 5, one slot for each sub-page field above; serialized
	/// values replace this array.
	/// </summary>
	public GameObject[] objTabs = new GameObject[mSubPageCount];
	
		
	void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}

}
