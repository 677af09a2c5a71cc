using UnityEngine;

/// <summary>
/// Holds four teach-mode button objects and a return object, and binds to CodeUpdateManager under
/// its type name on Awake.
/// </summary>
public class XDataBattleTeachPopupPanel : XDataNGUIBasePanel
{
	public GameObject objBaseTeachButton;
	public GameObject objNormalTeachButton;
	public GameObject objAdvanceTeachButton;
	public GameObject objTeachBookButton;
	public GameObject objReturn;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
	} 		
}
