/*
 * Panel holding a hero list, an icon button with its texture, a frame, a selected tag and a root
 * object. Awake binds it under its type name.
 */
using UnityEngine;

public class XDataFightRankPanel : XDataNGUIBasePanel
{
	public GameObject heroList;
	public GameObject iconBtn;
	public UITexture icon;
	public GameObject selectedTag;
	public UISprite frame;
	public GameObject panelRoot;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
	}
}
