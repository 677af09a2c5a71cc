/*
 * Panel holding an OVcamera object, a hero texture, a text root, and time and kill-count labels.
 * Awake passes its class name and GameObject to bind.
 */
using UnityEngine;

public class XDataWeChatPanel : XDataNGUIBasePanel
{
	public GameObject OVcamera;
	public UITexture heroTexture;
	public Transform textRoot;
	public UILabel time;
	public UILabel killNum;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
	}
}
