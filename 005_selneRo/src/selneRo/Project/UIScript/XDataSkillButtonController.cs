/*
 * Skill button data: icon, level display, invoke effect, cooldown slider, alpha controls and
 * silence background, bound by type name in Awake.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.Utility;

namespace selneRo.Project.UIScript {
	public class XDataSkillButtonController : MonoBehaviour
	{
		public UISprite skillIcon;
		public XDataShowSkillLevel_UI skillLevel_UI;
		public GameObject invokeEffect;
		
		
		public XDataSliderControl skillCDSlider;

		/// <summary>
		/// Two alpha controls: a UIAlpha and a children alpha tween.
		/// </summary>
		public UIAlpha buttonAlpha;
		public XDataTweenChildrenAlpha tweenAlpha;
		public GameObject silenceBG;
		// Use this for initialization
		void Start () {

		}
		
        void Awake()
        {
            CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
        }
		
	}
}
