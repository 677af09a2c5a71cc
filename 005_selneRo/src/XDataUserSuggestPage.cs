/*
 * Panel holding content labels, mark toggles, a UIInput and a commit button. Awake passes its
 * class name and GameObject to bind.
 */
using UnityEngine;

public class XDataUserSuggestPage : XDataNGUIBasePanel
{
	public UILabel[] contents;
	public UIToggle[] marks;
	public UIInput input;
	public GameObject commitBtn;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
	}
}
