/*
 * Groups four XDataSettingEffectController references, for quality, effect, scene and model, with
 * one resolution controller. Awake binds its GameObject to CodeUpdateManager.
 */
using UnityEngine;
using selneRo;

namespace selneRo.Project.UIScript
{
	public class XDataQualitySettingPanel : XDataNGUIBasePanel	
	{
		public XDataSettingEffectController qualitySetting;
		public XDataSettingEffectController effectSetting;
		public XDataSettingEffectController sceneSetting;
		public XDataSettingScreenSolutionController ResolutionSetting;
		public XDataSettingEffectController modelSetting;
		void Awake()
		{
			SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name,gameObject);
		}
	}
}
