using UnityEngine;

/// <summary>
/// Holds two button objects and title and content labels, and binds to CodeUpdateManager by type
/// name on Awake.
/// </summary>
public class XDataBattleTeachWelcomePanel : XDataNGUIBasePanel
{
	public GameObject objButton;
	public GameObject objAnyClickButton;

	public UILabel lbTitle;
	public UILabel lbContent;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
	} 		
}
