using UnityEngine;
using selneRo;

/// <summary>
/// Base for settings entries. Its Awake is virtual and does the binding; overrides must call
/// base.Awake to keep that.
/// </summary>
public class XDataBaseSystemSetting : MonoBehaviour {
	public SystemSettingType type; //对应设置的类型
	public string key; //key名字对照系统功能名字；
	// Awake is called when the script instance is being loaded.

	protected virtual void Awake ()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
}
