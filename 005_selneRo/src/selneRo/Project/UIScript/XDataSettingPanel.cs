/*
 * Panel linking an XDataSettingEffectController with option objects: autoLearnSkill, autoBuyEquip,
 * fenLuEducation, lockFrame, skillCancelEx, contact, auto-lock hero and direction touch. Awake
 * passes its class name and GameObject to CodeUpdateManager.bind.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
	public class XDataSettingPanel : XDataNGUIBasePanel
	{
		/// <summary>
		/// Typed as the effect-controller component rather than a GameObject, so its four effect
		/// objects can be reached through it.
		/// </summary>
		public XDataSettingEffectController effectSetting;
		public GameObject autoLearnSkill;
		public GameObject autoBuyEquip;
		public GameObject fenLuEducation;
		public GameObject lockFrame;
		public GameObject skillCancelEx;
		public GameObject contact;
		public GameObject objAutoLockHero;
		public GameObject objDirectionTouch;

		private void Awake()
		{
			SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
		}

		private void Start()
		{
		}
	}
}
