/*
 * Gem manage panel linking an XDataGemCheckPanel and an XDataGemEquipPanel; bound in Awake.
 */
using UnityEngine;

public class XDataGemManagePanel : XDataNGUIBasePanel
{
    public XDataGemCheckPanel checkPanel;
    public XDataGemEquipPanel equipPanel;
	private void Awake() {
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
