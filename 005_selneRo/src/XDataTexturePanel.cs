/*
 * Holds an AudioSource, a root UIWidget, an unzip label and slider, and a string array
 * LangContent. Awake passes its class name and GameObject to CodeUpdateManager.bind.
 */
using UnityEngine;

public class XDataTexturePanel : MonoBehaviour
{
	public AudioSource Sound;
	public UIWidget root;
	public UILabel labelUnzip;
	public GameObject unzipSlider;

	public string[] LangContent;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
	}

}
