/*
 * Holds a fade tween, a weapon root, rebuild and close buttons, name and level labels, a second
 * rebuild button, attribute panels and a tip button. Awake binds its GameObject to
 * CodeUpdateManager.
 */
using UnityEngine;
using selneRo;


namespace selneRo.Project.UIScript
{
public class XDataWeaponRebuildPanel : XDataNGUIBasePanel
{
	public TweenAlpha twnAlpha;//入场透明度变化
	
	public GameObject objWeaponRoot;
	
	public GameObject objRebuildButton;
	public GameObject objAttributePanelCloseButton;
	
	public UILabel lbWeaponName;
	public UILabel lbWeaponAttributeLv;
	
	//武器属性展示面板用到的组件
	public GameObject objCloseButton;
	public GameObject objRebuildButton2;
	public XDataWeaponAttributePanel[]  attributePanelList;
	public GameObject objTipButton;//提示图标
	void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
	}

	// Use this for initialization
	void Start () {
	}
}
}
