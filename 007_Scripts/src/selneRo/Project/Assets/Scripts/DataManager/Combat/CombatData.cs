using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;


namespace selneRo.Project.Assets.Scripts.DataManager.Combat
{
    /// <summary>
    /// Sequential from 0. Modes 8 to 10 have numbers but no description.
    /// </summary>
    public enum CombatMapMode
    {
        PVETUTORIAL = 0,//新手引导PVE
        PVEMATCH = 1,//PVE 从场景里面取出来的
        PVPMATCH1 = 2,//PVP 1V1  从场景里面取出来的。
        PVPMATCH2 = 3,//PVP 2V2  从场景里面取出来的。
        PVPMATCH3 = 4,//PVP 3V3 
        PVPMATCH4 = 5,//PVP 5V5 
        PVPMATCH5 = 6,//5V5RELAX
        PVPMATCH6 = 7,//5V5大乱斗
        PVPMATCH7 = 8,
        PVPMATCH8 = 9,
        PVPMATCH9 = 10,
    }

    /// <summary>
    /// The value equals the number of players per side, so it can be used directly as a count
    /// (FIVE_VS_FIVE = 5).
    /// </summary>
    public enum CombatPlayerNumberMode
    {
        ONE_VS_ONE = 1,
        TWO_VS_TWO = 2,
        THREE_VS_THREE = 3,
        FIVE_VS_FIVE = 5
    }

    /// <summary>
    /// Values 0 to 7 are local. The rest come from eGameRule, and those must not equal any of 0 to
    /// 7, or two names would share one value.
    /// </summary>
    public enum CombatTeamMode
    {        
        MATCH = 0,
        TEAM = 1,
        ROOM = 2,
        TIANTI = 3,
        ROBOTMATCH = 4,
        MATCH_VS_ROBOT = 5,
        ROBOTTEAM = 6,			//![注释]快速体验，中途会退出
		CORPS_TEAM = 7,			//![注释]战队赛
		WCA = ProtoTable.TeamLimitTable.eGameRule.RULE_WCA,					//![注释]战车模式
		FPL = ProtoTable.TeamLimitTable.eGameRule.RULE_FPL,					//![注释]闪现模式	
		NEST = ProtoTable.TeamLimitTable.eGameRule.RULE_NEST,					//![注释]虚空模式
		GOLD = ProtoTable.TeamLimitTable.eGameRule.RULE_GOLD,					//![注释]无尽金币
		Free = ProtoTable.TeamLimitTable.eGameRule.RULE_Free,					 //![注释]参悟
	}
}
