/*
 * Holds four skill labels, a sprite and the intro clip name, which defaults to SkillIntroAnimation
 * unless the Inspector sets another.
 */
using UnityEngine;

namespace selneRo.Project.BattleView
{
	public class XDataBattleSkillIntro : MonoBehaviour {
		public	UILabel	lbSkill_0;
		public	UILabel	lbSkill_1;
		public	UILabel	lbSkill_2;
		public	UILabel lbSkill_3;
		
		public	UISprite PSkill;

		
		public	string	AnimName = "SkillIntroAnimation";
		// Use this for initialization
		void Start ()
		{
		}
		
        void Awake()
        {
			CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
        }
	}
}
