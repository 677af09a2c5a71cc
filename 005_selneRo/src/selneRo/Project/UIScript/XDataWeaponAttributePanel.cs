/*
 * Holds a weapon root, name and level labels, a show-weapon flag, an attribute root and four
 * arrays of background textures and sprites. Awake binds its GameObject to CodeUpdateManager.
 */
using UnityEngine;
using selneRo;


namespace selneRo.Project.UIScript
{
public class XDataWeaponAttributePanel : XDataNGUIBasePanel
{
		
	public GameObject objWeaponRoot;
	public UILabel lbWeaponName;
	public UILabel lbWeaponAttributeLv;
	
	public bool isNeedShowWeaponMode;
	public Transform mWeaponAttrRoot;

	// 底图
	public UITexture[] backGround;              // 背景
	public UITexture[] backGroundFrame;			// 背景边框
	public UITexture[] confirmBackGroundFrame;	// 确认背景按钮的边框
	public UISprite[] confirmPanelBackGround;	// 确认背景
	
	void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}
		
	void Start () {
	}
}
}
