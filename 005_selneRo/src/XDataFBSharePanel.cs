/*
 * Panel holding a share Camera, hero and score textures and a kill-count label. In Awake it hands
 * its class name and GameObject to CodeUpdateManager.bind.
 */
using UnityEngine;

public class XDataFBSharePanel : XDataNGUIBasePanel
{
	public Camera shareCamera;
	public UITexture heroTex;
	public UITexture scoreTex;
	public UILabel killNum;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
	}
}
