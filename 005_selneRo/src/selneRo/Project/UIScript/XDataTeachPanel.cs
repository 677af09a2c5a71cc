/*
 * Panel holding step objects (SuoDing, QieHuna, PuGong, UseSkill, CancelSkill, Again, Next), the
 * animation names and Animation for those steps, highlight tags, labels, masks and navigation
 * buttons, plus five next-step timing values. Awake passes its class name and GameObject to
 * CodeUpdateManager.bind.
 */
using System.Collections.Generic;
using UnityEngine;

namespace selneRo.Project.UIScript
{
	public class XDataTeachPanel : XDataNGUIBasePanel
	{
		/// <summary>
		/// Sets the default length of leftLabels, so a new component starts with 5 null label
		/// slots.
		/// </summary>
		private const int LeftLabelNum = 5;

		public GameObject SuoDing;
        public GameObject QieHuna;
		public GameObject PuGong;
		public GameObject UseSkill;
		public GameObject CancelSkill;
        public GameObject Again;
		public GameObject Next;

		public GameObject objReturnButton;

		public string EnterAnim;
		public string SouDingAnim;
		public string QieHuanAnim;
		public string PuGongAnim;
		public string UseSkillAnim;
		public string CancelSillAnim;
		public Animation LabelAnim;
				
		/// <summary>
		/// Starts as an empty list, not null, before serialized data is applied.
		/// </summary>
		public List<XDataCommonTag_UI> highLights = new List<XDataCommonTag_UI>(); 
		public UILabel[] leftLabels = new UILabel[LeftLabelNum];

		public UILabel lbBeginTips;
		public UILabel DesLabel;
        
        public GameObject objColliderMask;

		public UILabel lbNextStepText;
		public UISprite sprDarkMask;
		public GameObject objLeftButton;
		public GameObject objRightButton;

		/// <summary>
		/// Five next-step values, one per numbered field, each defaulting to 5 unless changed in
		/// the Inspector.
		/// </summary>
		public float showNextStepButtonTime_1 = 5;
		public float showNextStepButtonTime_2 = 5; 
		public float showNextStepButtonTime_3 = 5; 
		public float showNextStepButtonTime_4 = 5; 
		public float showNextStepButtonTime_5 = 5; 


		private void Awake()
		{
			SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
		}

		private void Start()
		{
		}
	}
}
