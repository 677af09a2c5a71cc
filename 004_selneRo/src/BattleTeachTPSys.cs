/*
 * Holds the tutorial state for teleporting and returning home on the battlefield as a singleton.
 * It defines an ordered step enum for each sequence and a set of voice values. It also keeps UI
 * transforms for the mini map centre, the teleport button and the back-home button, and two bool
 * notifiers for button visibility, both starting false.
 */
using UnityEngine;
using cybeZo;

/// <summary>
/// 战场-传送的新手教学
/// </summary>
public class BattleTeachTPSys : Singleton<BattleTeachTPSys>
{
    /// <summary>
    /// Steps run 0 to 5 in order; Max, at 6, sits one past FinishTP.
    /// </summary>
    public enum TeachTpStep
    {
        None = 0,//空闲状态
        IntroBattle = 1,//介绍战场
        ClickMiniMap = 2,//提示点击小地图
        ShowTPButton = 3,//显示传送按钮
        ShowFinishTips = 4,//显示走开点击传送点提示
        FinishTP = 5,//完成传送
        Max = 6,
    }

    /// <summary>
    /// Steps run 0 to 4 in order; Max, at 5, sits one past FinishBackHome.
    /// </summary>
    public enum TeachBackHomeStep
    {
        None = 0,//空闲状态
        RemindBackHome = 1,//提示回城
        RemindInGrass = 2,//提示回复草在回城符文中
        ClickBackHomeButton = 3,//提示点击回城按钮
        FinishBackHome = 4,//完成回城
        Max = 5,
    }

    /// <summary>
    /// Values run consecutively from 5073 to 5081. TPNotMoveVoice has no step with a matching name,
    /// and ShowFinishTips has no voice with a matching name.
    /// </summary>
    public enum TeachVoice
    {
        IntroBattleVoice = 5073,// 介绍战场，了解你的位置，以便于快速做出判断
        ClickMiniMapVoice = 5074,// 点击地图，进入传送
        ShowTPButtonVoice = 5075,// 选择传送1传送点，此时邱纳愿意配合你，点击屏幕空白区域传送
        TPNotMoveVoice = 5076,// 提示：传送邱纳需要时间，此时不要走动，否则无法传送
        FinishTPVoice = 5077,// 传送成功，此时邱纳已经到达2传送点3传送点想去哪，都可以去，邱纳都很愿意配合你
        RemindBackHomeVoice = 5078,// 回城道具，
        RemindInGrassVoice = 5079,// 神秘草放入符文石中，因为神秘的力量，符文石会更加发光，会让回城动画更加显示神奇
        ClickBackHomeButtonVoice = 5080,// 点击回城按钮,
        FinishBackHomeVoice = 5081,// 你可以随时想回城的时候，都可以使用回城道具，再神奇的草也是需要等待的，有时还要需要修理装备呢，是吧
    }

    //小地图中心节点
    public Transform transMiniMapCenter;
    //传送按钮
    public Transform transTPButton;
    //回城按钮
    public Transform transBackHomeButton;
    //是否显示传送按钮
    public TSimpleNotifier<bool> IsShowTPButton = new TSimpleNotifier<bool>(false);
    //是否显示回城按钮
    public TSimpleNotifier<bool> IsShowBackHomeButton = new TSimpleNotifier<bool>(false);
}
