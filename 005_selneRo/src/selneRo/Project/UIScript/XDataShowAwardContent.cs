/*
 * Widget groups for showing one award in several forms: item, rune, hero, power, talent, head
 * frame, weapon, skin and card. Each form has its own root object, alongside a time-limit label
 * and month name and time labels. Bound on Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
	public class XDataShowAwardContent : MonoBehaviour
	{
		/// <summary>
		/// SD equals Head (0) and HALF equals HalfBody (1), so either spelling selects the same
		/// value.
		/// </summary>
		public enum HeroIconShowType
		{
			Head,
			HalfBody,
			SD = Head,
			HALF = HalfBody,
		}

		/// <summary>
		/// Defaults to HalfBody, 1, until set on the component.
		/// </summary>
		public HeroIconShowType heroIconShowType = HeroIconShowType.HalfBody;

		public GameObject objItemRoot;

		public UISprite sprItemIcon;

		public UISprite sprItemLittleIcon;

		public UILabel lbItemCount;

		public GameObject objRuneRoot;

		public UITexture texRuneIcon;

		public UITexture texRuneFrame;

		public UILabel lbRuneName;

		public UILabel lbRuneCount;

		public bool SeparateRuneNameAndCount;

		public GameObject objHeroRoot;

		public UITexture texHeroIcon;

		public UILabel lbHeroName;

		public GameObject objPowerRoot;

		public UILabel lbPowerNum;

		public GameObject objTalentRoot;

		public UITexture texHeroHead;

		public UILabel lbTalentName;

		public UILabel lbTalentNum;

		public GameObject objShapeFrameRoot;

		public UITexture texHeadFrame;

		public GameObject objFrameEffect;

		public UILabel lbShapeFrameName;

		public GameObject objWeaponRoot;

		public UITexture texWeaponIcon;

		public UILabel lbWeaponName;

		public GameObject objSkinRoot;

		public UITexture texSkinHeadIcon;

		public UILabel lbSkinName;

		public GameObject objCardRoot;

		public UITexture sprCardIcon;

		public UILabel lbCardName;

		public UILabel lbTimeLimit;

		public UILabel month_labName;

		public UILabel month_labTime;

		private void Awake()
		{
			SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
		}
		
		private void Start()
		{
		}
	}
}
