/*
 * Derives from MonoBehaviour and holds a scroll view, a back button, and the hero icon and name.
 * Bound on Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
	public class XDataPrepareBattleEquipmentRankPanel : MonoBehaviour
	{
		public UIScrollView scrollView;
		public GameObject backButton;
		public UITexture heroIcon;
		public UILabel heroName;

		private void Awake()
		{
			SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
		}
	}
}
