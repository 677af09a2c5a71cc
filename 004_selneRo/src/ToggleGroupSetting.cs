/*
 * Copies an array of UIToggle from the XData component in Awake and exposes it through
 * toggleGroup. The class adds no toggle handling of its own, since Init is empty.
 */
using UnityEngine;
using selneRo.GameLogic.UILogic;

/// <summary>
/// 不同画质之间控制
/// </summary>
public class ToggleGroupSetting : BaseSystemSetting
{
	private UIToggle[] mToggleGroup;

    public UIToggle[] toggleGroup
    {
        get
        {
            return mToggleGroup;
        }
    }

	protected override void Awake()
	{
		base.Awake();
        XDataToggleGroupSetting data = GetComponent<XDataToggleGroupSetting>();
        if (data != null)
        {
            enabled = data.enabled;
            mToggleGroup = data.toggleGroups;
        }
		Init();
	}

	private void Init()
	{

	}
}
