/*
 * Holds a battle gold label, and Awake registers the runtime class name with CodeUpdateManager.
 */
using UnityEngine;

public class XDataBattleViewManager : MonoBehaviour {
	public UILabel battleGold;
    private void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
	// Use this for initialization
	void Start () {
	
	}
}
