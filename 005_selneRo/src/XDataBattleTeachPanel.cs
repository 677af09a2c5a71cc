/*
 * A panel with no fields that binds to CodeUpdateManager by type name on Awake.
 */
using UnityEngine;

public class XDataBattleTeachPanel : XDataNGUIBasePanel
{
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
	}		
}
