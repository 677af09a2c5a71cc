/*
 * Holds a joystick position transform and binds itself by type name in Awake.
 */
using UnityEngine;

public class XDataBattleAlarm : MonoBehaviour {
	public	Transform transJoyPos;
    void Awake()
    {
		CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
    }
}
