/*
 * Share panel holding a Camera, hero and other tag objects, cancel, save and share buttons, and a
 * player's name, icon, head frame, server name and country-flag sprite. Awake passes its class
 * name and GameObject to CodeUpdateManager.bind.
 */
using UnityEngine;

public class XDataStoreLuckySharePanel : XDataNGUIBasePanel
{
	public Camera shareCamera;
	public GameObject heroTag;
	public GameObject otherTag;
	public GameObject cancelBtn;
	public GameObject saveBtn;
	public GameObject shareBtn;
	public UILabel name;
	public UITexture icon;
	public UITexture headFrame;
	public UILabel serverName;
	public UISprite countryFlag;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
	}
}
