/*
 * Panel holding a hero's name and description labels, per-skill icons, names and descriptions, and
 * layout parts. The layout parts come in two parallel sets (anchor, background, drag area, clip
 * anchor), numbered 1 and 2. Awake passes its class name and GameObject to CodeUpdateManager.bind.
 */
using UnityEngine;


namespace selneRo.Project.UIScript
{
    public class XDataHeroDescriptionPanel : XDataNGUIBasePanel
    {
        /// <summary>
        /// Sets the default length of the three skill arrays below, so a new component starts with
        /// 4 null slots in each; serialized arrays replace these.
        /// </summary>
        const int SkillNum = 4;
        public UIScrollView scrollView;

        public UITexture[] texSkillIcons = new UITexture[SkillNum];
        public UILabel[] lbSkillNames = new UILabel[SkillNum];
        public UILabel[] lbSkillDesc = new UILabel[SkillNum];
		public UILabel lbHeroName;
        public UILabel lbHeroKeyDesc;
        public UILabel lbHeroDesc;
        public UITable descTable;
        public UIPanel panelComponent;

		/// <summary>
		/// Each field ending in 1 has a matching field ending in 2 for the second layout set.
		/// </summary>
		public Transform anchorPosition1;
		public Transform anchorPosition2;
		public GameObject objBg1;
		public GameObject objBg2;

		public GameObject objDragArea1;
		public GameObject objDragArea2;

		public Transform clipAnchorArea1;
		public Transform clipAnchorArea2;

        private void Awake()
        {
			SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
        }

        private void Start()
        {
            
        }
    }
}
