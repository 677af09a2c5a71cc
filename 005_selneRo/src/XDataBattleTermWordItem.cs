/*
 * Pairs selected and unselected state objects with a TermWordType, binding by type name on Awake.
 */
using UnityEngine;

public class XDataBattleTermWordItem : MonoBehaviour {
	public GameObject objSelectState;
	public GameObject objUnselectState;
	public TermWordType termWordType;
    void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
    }
}
