/*
 * Panel holding suggestion and bug inputs, their labels and check-mark toggles, and many page and
 * tab objects, each tab named after a page. It also holds a list of tab highlights and commit and
 * return buttons. Awake passes its class name and GameObject to CodeUpdateManager.bind.
 */
using System.Collections.Generic;
using UnityEngine;

namespace selneRo.Project.UIScript
{
	public class XDataUserSuggestPanel : XDataNGUIBasePanel
	{
		/// <summary>
		/// SuggestNum and BugNum each size a label array and a toggle array, so by default each
		/// pair has the same length (4).
		/// </summary>
		const int SuggestNum = 4;
		const int BugNum = 4;
		const int SubPageNum = 2;

		const int MaxInputByteCount = 200;

		public UIInput suggestInput;
		public UIInput bugInput;

        /// <summary>
        /// Index i of lbSuggests and index i of suggestCheckMarks come from arrays of the same
        /// default length; the same holds for lbBugs and bugCheckMarks.
        /// </summary>
        public UILabel[] lbSuggests = new UILabel[SuggestNum];
        public UILabel[] lbBugs = new UILabel[BugNum];

		// check marks
        public UIToggle[] suggestCheckMarks = new UIToggle[SuggestNum];
        public UIToggle[] bugCheckMarks = new UIToggle[BugNum];

		// 引用的组件
		public GameObject objBg1;
		public GameObject objContacts;
		public GameObject objSuggestPage;
		public GameObject objBugPage;
        public GameObject objReplyPage;
		public GameObject objSettingPage;
        public GameObject objSettingVoidePage;
        public GameObject objSetingLanguage;
		public GameObject objVideoRecordPage;
		public GameObject objQualityPage;
        public GameObject objActivationCodePage;
        public GameObject objReplyRedPoint;
		public GameObject objTab_Suggest;
		public GameObject objTab_Bug;
		public GameObject objTab_Reply;
		public GameObject objTab_Setting;
        public GameObject objTab_ActivationCode;
        public GameObject objTab_Voices;
        public GameObject objTab_Language;
        public GameObject objTab_VideoRecord;
		public GameObject objTab_Quality;
		/// <summary>
		/// Starts as an empty list, not null, before serialized entries are applied.
		/// </summary>
		public List<XDataUIItemHighLight> tabHighLights = new List<XDataUIItemHighLight>();
		public GameObject objCommitButton;
		public GameObject objReturnButton;

		private void Awake()
		{
			SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
		}

		private void Start()
		{
		}
	}
}
