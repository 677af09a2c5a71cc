/*
 * Panel holding an array of XDataPlayerRankItem and seven animation-name strings. Awake passes its
 * class name and GameObject to CodeUpdateManager.bind, and Start is empty.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
	public class XDataPlayerRankPanel1 : XDataNGUIBasePanel
	{
		public XDataPlayerRankItem[] Items;

		/// <summary>
		/// These initializers are only defaults for a newly added component; values saved in the
		/// Inspector override them.
		/// </summary>
		public string StartAnim = "RankAnimation";
		public string SwitchAnim = "RankAnimation2";
		public string PromotionAnim = "RankBreachAnimation";
		public string UpgradeAnim = "RankMedalAnimation";
		public string Upgrade2Anim = "RankMedalAnimation2";
		public string PromotionKingsAnim = "RankBreachAnimation2";
		public string KingsAnim = "RankAnimation3";

		private void Awake()
		{
			SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
		}

		private void Start()
		{

		}
	}
}
