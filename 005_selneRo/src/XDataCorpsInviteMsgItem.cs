/*
 * Holds the inviter's icon, frame and name, the corps icon, name and ID labels, and the agree and
 * refuse buttons. In Awake it passes its class name and GameObject to CodeUpdateManager.bind.
 */
using UnityEngine;

public class XDataCorpsInviteMsgItem : MonoBehaviour
{
	public UITexture inviterIcon;
	public UITexture inviteFrame;
	public UILabel inviterName;

	public UITexture corpsIcon;
	public UILabel corpsName;
	public UILabel corpsID;

	public GameObject agreeBtn;
	public GameObject refuseBtn;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
	}
}
