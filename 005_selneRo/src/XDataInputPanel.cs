/*
 * Panel holding two sets of title label, subtitle label and UIInput, plus an input2Tag object for
 * the second set. Awake passes its class name and GameObject to CodeUpdateManager.bind.
 */
using UnityEngine;

public class XDataInputPanel : XDataNGUIBasePanel
{
	public UILabel Title;
	public UILabel SubTitle;
	public UIInput Input;

	public GameObject input2Tag;
	public UILabel title2;
	public UILabel subTitle2;
	public UIInput input2;

    private void Awake()
    {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
    }

    private void Start()
    {
        
    }
}
