/*
 * Setting component pairing a UISlider with a value label. Its Awake override runs base.Awake
 * before the bind call.
 */
using UnityEngine;

public class XDataSliderSetting : XDataBaseSystemSetting
{
	public UISlider slider;
	public UILabel value;

	protected override void Awake()
	{
		base.Awake();
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
	}
}
