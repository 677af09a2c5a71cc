/*
 * Pairs a skin view and a weapon view, each with its own depth manager, and holds a default weapon
 * button. Awake binds the GameObject to CodeUpdateManager.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
	public class XDataSelectHeroAvatarPanel : XDataNGUIBasePanel
	{
		public XDataHeroAvatarView heroSkinView;	//皮肤
		public XDataHeroAvatarView heroWeaponView;  //武器
		public GameObject objDefaultWeaponItem;     //默认的武器按钮，可以选择开关；
		
		public XDataScaleItemDepthMgr skinDepthMgr;
		public XDataScaleItemDepthMgr weaponDepthMgr;
		void Awake()
		{
			SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
		}

		void Start () 
		{
		}
	}
}
