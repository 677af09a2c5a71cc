/*
 * Holds icon, frame, description, name and buy-count references for a multi-buy confirmation, with
 * count bounds and a decoration root, and binds its GameObject to CodeUpdateManager in Awake.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
    public class XDataStoreBuyManyConfirmPanel : XDataNGUIBasePanel
    {
        public UITexture IconTexture;
        public UITexture IconFrame;
        public UILabel StoreItemDesc;
        public UILabel ItemName;
        public UILabel Label_BuyNum;
		/// <summary>
		/// minNum 1 and maxNum 99 are defaults; inspector values replace them.
		/// </summary>
		public int minNum = 1;
		public int maxNum = 99;
		
		public GameObject DecorateRoot;
        
        void Awake()
        {
            SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
        }

        // Use this for initialization
        void Start () {
        }
    }
}
