/*
 * Bag slot data pairing an integer slot index with a selection highlight state, bound in Awake.
 */
using UnityEngine;

namespace selneRo.Project.UIScript
{
	public class XDataBattleShopBagSlot_UI : MonoBehaviour {
		public int bagSlotIndex;
		public XDataUIItemSelectState selectHighLight;

		// Use this for initialization
		void Start () {
		}
		
        void Awake()
        {
            CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
        }
	}
}
