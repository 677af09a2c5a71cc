/*
 * Carries one Inspector flag, IsTeachSecne, and binds its GameObject to CodeUpdateManager by type
 * name on Awake.
 */
using UnityEngine;

public class XDataBattleTeachAnimaEvent : MonoBehaviour {

	public bool IsTeachSecne;
	
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
	} 		
}
