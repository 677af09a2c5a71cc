/*
 * Target selection data for three heroes: head objects, blood bars, highlights, grey masks, head
 * animations and lock icons, plus an attack button and root objects.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.Utility;

namespace selneRo.Project.UIScript {
	public class XDataSelectTargetContorl : MonoBehaviour {
		private	const	int	MaxHeroNum = 3;
		
		public GameObject objAttackButton;
		/// <summary>
		/// Arrays start at length 3, matching the three numbered highlight, mask and lock fields.
		/// </summary>
		public GameObject[] objHeroHead = new GameObject[3];
		public GameObject objHerosHeadRoot;
		public GameObject objTouchAreaRoot;
		public XDataHeroBloodBar[] herosBloodBar = new XDataHeroBloodBar[3];
		
		public UISprite sprHeroHighLight_1;
		public UISprite sprHeroHighLight_2;
		public UISprite sprHeroHighLight_3;
		
		public UISprite sprHeroGreyMask_1;
		public UISprite sprHeroGreyMask_2;
		public UISprite sprHeroGreyMask_3;
		
		public Animation[] herosHeadAnim = new Animation[3];
		
		public	GameObject objLockIcon_1;
		public	GameObject	objLockIcon_2;
		public	GameObject objLockIcon_3;
		
		/// <summary>
		/// Clip names for showing and hiding the head row.
		/// </summary>
		public	string	showHeadAnimName;
		public	string	hideHeadAnimName;
		// Use this for initialization
		void Start () {
		}
		
        void Awake()
        {
            CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
        }
	}
}
