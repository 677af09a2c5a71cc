/*
 * Holds a check mark, active and inactive backgrounds, and two labels, one for the default
 * language and one for the selected language. Awake passes its class name and GameObject to
 * CodeUpdateManager.bind.
 */
using UnityEngine;

public class XDataSettingLanguageItem : MonoBehaviour
{
	public GameObject objCheck;
	public GameObject objActiveBG;
	public GameObject ObjNoActiveBG;
	public UILabel lbDefaultLanguage;
	public UILabel lbSelectLanguage;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
	}
}
