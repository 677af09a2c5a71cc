using UnityEngine;

/// <summary>
/// The battle's notice panel (UIPrefab/BattleView0613/BattleNoticePanel) that BattleViewManager puts over the battle
/// view. The notice it holds (BattleNoticeNormal) shows each battle notice; the panel keeps the base panel's state and
/// takes its placeholder's enabled flag.
/// </summary>
public class BattleNoticePanel : NGUIBasePanel
{
    protected override void Awake()
    {
        XDataBattleNoticePanel xData = GetComponent<XDataBattleNoticePanel>();
        if (xData != null)
        {
            enabled = xData.enabled;
        }
        base.Awake();
    }
}
