using UnityEngine;

/// <summary>
/// Pairs two tip objects with their labels, and binds to CodeUpdateManager under its type name on
/// Awake.
/// </summary>
public class XDataBattleTeachTipsPanel : XDataNGUIBasePanel
{
	public GameObject objTips;
	public UILabel lbTips;
	public GameObject objBottomTips;
	public UILabel lbBottomTips;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
	} 	
}
