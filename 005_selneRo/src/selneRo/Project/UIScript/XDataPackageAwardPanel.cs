/*
 * Package award panel with five page objects, a page-switch Animation and UIPanel, three red-point
 * objects and a tag highlight per page. Bound on Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
	public class XDataPackageAwardPanel : XDataNGUIBasePanel
	{
		/// <summary>
		/// Matches the five page objects below and sizes tagHighLights.
		/// </summary>
		private const int PageCount = 5;

		public GameObject objAccumulateAwardPage;

		public GameObject objDailyAwardPage;

		public GameObject objActivityPage;

		public GameObject objActivationCodePage;

		public GameObject objChargeAwardPage;

		public Animation switchPageAnim;

		public UIPanel animPanel;

		public GameObject objSevenAward_RedPoint;

		public GameObject objChargeAward_RedPoint;

		public GameObject objDailyAward_RedPoint;

		/// <summary>
		/// The initializer only gives a newly added component five slots. An array serialized on
		/// the prefab or scene replaces it, so that length is not enforced.
		/// </summary>
		public XDataUIItemHighLight[] tagHighLights = new XDataUIItemHighLight[PageCount];

		private void Awake()
		{
			SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
		}
		
		private void Start()
		{
		}
	}
}
