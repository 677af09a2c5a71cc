/*
 * Holds a switch button and four check buttons (normal, mute, friends, all). Awake passes its
 * class name and GameObject to CodeUpdateManager.bind.
 */
using UnityEngine;

public class XDataVoicePanel : MonoBehaviour
{
	public GameObject objSwitchButton;
	public GameObject objNorCheckButton;
	public GameObject objMuteCheckButton;
	public GameObject objFriendsCheckButton;
	public GameObject objAllCheckButton;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
	}
}
