/*
 * Declares a holder for one skill button's index and its UI parts (icon, level display, invoke
 * effect, cooldown slider, alpha, silence background and child alpha tween), plus an empty
 * BossSkillButton component.
 */
using UnityEngine;

using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.Utility;
using selneRo.Project.Assets.Scripts.GameLogic.UILogic.BattleLogic;

namespace selneRo.Project.UIScript
{
	public class SkillButtonParam
	{
		public int					skillIndex;
		public UISprite				skillIcon;
		public ShowSkillLevel_UI 	skillLevel_UI;
		public GameObject			invokeEffect;	
		public SliderControl		skillCDSlider;
		public UIAlpha				buttonAlpha;
		public GameObject			silenceBG;
		public TweenChildrenAlpha 	tweenAlpha;
	}
	
	public class BossSkillButton : MonoBehaviour			
	{
	}
}
