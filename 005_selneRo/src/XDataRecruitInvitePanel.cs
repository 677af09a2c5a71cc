/*
 * Invite panel with an inviteID label, an adTex texture and top-left and bottom-right transforms.
 * Awake binds it under its type name.
 */
using UnityEngine;

public class XDataRecruitInvitePanel : XDataNGUIBasePanel
{
	public UILabel inviteID;
	public UITexture adTex;
	public Transform topLeft;
	public Transform bottomRight;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
	}
}
