/*
 * Fits the item list's clip width and the title's x position to the screen's aspect ratio, using
 * units in which the screen height is always 640.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
	public class CreateMasterScreenAdapter : ScreenAdapter
	{
		private const float defaultClipWidth = 674f;
		private const float defaultTitlePosition = -225f;
		public UIPanel itemListPanel;
		public Transform titleTrans;

		protected override void Awake()
		{
			XDataCreateMasterScreenAdapter dataComponent = base.GetComponent<XDataCreateMasterScreenAdapter>();
			if (dataComponent != null)
			{
				base.enabled = dataComponent.enabled;
				this.itemListPanel = dataComponent.itemListPanel;
				this.titleTrans = dataComponent.titleTrans;
			}
			base.Awake();
			
			UIHelper.CheckComponent(this.itemListPanel);
			UIHelper.CheckComponent(this.titleTrans);
		}
		
		protected override void AdaptScreenSize ()
		{
			// Example: at 1920x1080 this is 640*1920/1080 ≈ 1137.8, so the clip width becomes
			// about 851.8 and the title moves from -225 to about -313.9; at exactly 960 units wide
			// the title stays at -225.
			float screenWidth = 640f * Screen.width / Screen.height;
			if(itemListPanel)
			{
				float verticalBarLen = 286f;
				itemListPanel.baseClipRegion = new Vector4(itemListPanel.baseClipRegion.x, itemListPanel.baseClipRegion.y, screenWidth - verticalBarLen, itemListPanel.baseClipRegion.w);
			}
			if(titleTrans)
			{
				titleTrans.localPosition = new Vector3(defaultTitlePosition - (screenWidth - 960)/2, titleTrans.localPosition.y, titleTrans.localPosition.z);
			}
		}
	}
}
