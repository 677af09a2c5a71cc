/*
 * Switches a store tab between its normal and selected backgrounds when an OnItemSelected message
 * names the selected object, and disables the selected tab's collider so it cannot be clicked
 * again.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
	public class StoreTag_UI : MonoBehaviour
	{
		public GameObject normalBg;

		public GameObject selectedBg;

		private void OnItemSelected(GameObject selectedItem)
		{
			if (this.normalBg == null || this.selectedBg == null)
			{
				return;
			}
			if (selectedItem == base.gameObject)
			{
				if (!this.selectedBg.activeSelf)
				{
					base.collider.enabled = false;
					this.selectedBg.SetActive(true);
					this.normalBg.SetActive(false);
				}
			}
			else if (this.selectedBg.activeSelf)
			{
				base.collider.enabled = true;
				this.normalBg.SetActive(true);
				this.selectedBg.SetActive(false);
			}
		}

		private void Awake()
		{
			// If the same object has an XDataStoreTag_UI, its values override the inspector fields
			// and the enabled state.
			XDataStoreTag_UI data = base.GetComponent<XDataStoreTag_UI>();
			if (data != null)
			{
				base.enabled = data.enabled;
				this.normalBg = data.normalBg;
				this.selectedBg = data.selectedBg;
			}
		}
	}
}
