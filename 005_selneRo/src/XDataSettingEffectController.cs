/*
 * Holds four effect-level objects (Low, Good, Prefect, Other) for the Inspector. Awake passes its
 * class name and GameObject to CodeUpdateManager.bind.
 */
using UnityEngine;

public class XDataSettingEffectController : MonoBehaviour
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
