/*
 * Holds a player tag and per-slot icon, frame and count widgets for a hero's equipment.
 */
using UnityEngine;

namespace selneRo.Project.UIScript {
	public class XDataHeroEquipmentDisplay : MonoBehaviour {
		private	const	int	MaxEquipmentNum = 6;
		
		public XDataPlayerTag playerTag;
		/// <summary>
		/// Arrays start at length MaxEquipmentNum, 6, but serialized Inspector sizes replace that
		/// default.
		/// </summary>
		public UISprite[]			iconSprites	=	new UISprite[MaxEquipmentNum];
		public UISprite[]			iconFrameSprites = new UISprite[MaxEquipmentNum];
		public UILabel[]			numLabels 	=	new UILabel[MaxEquipmentNum];
		
		// Use this for initialization
		void Start () {
		}
		
        void Awake()
        {
            CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
        }
	}
}
