/*
 * Panel holding term buttons, a select button and a target line, bound on Awake.
 */
using UnityEngine;

public class XDataBattleTermWordPanel : XDataNGUIBasePanel {
	public GameObject[] objTermButton;
	public GameObject objSelectButton;
	public GameObject objTargetLine;
    void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
    }
}
