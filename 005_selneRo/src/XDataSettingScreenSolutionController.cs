/*
 * Has the same four fields as XDataSettingEffectController, but bind receives this class's own
 * name.
 */
using UnityEngine;

public class XDataSettingScreenSolutionController : MonoBehaviour
{
	public GameObject LowEffect;
	public GameObject GoodEffect;
	public GameObject PrefectEffect;
	public GameObject OtherEffect;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
	}
}
