/*
 * Holds one battle time label and registers its class name on Awake.
 */
using UnityEngine;

public class XDataBattleTime : MonoBehaviour {
    public UILabel battleTime;

    private void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
