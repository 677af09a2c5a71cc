/*
 * Holds scoreboard labels for two teams: each side's name, hero kills, money and towers destroyed,
 * plus a game timer and both sides' small dragon counts. Awake binds its runtime type name and
 * GameObject to CodeUpdateManager.
 */
using UnityEngine;

public class XDataPcObViewTeamScoreBoard : MonoBehaviour {
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);   
    }
    public UILabel LabOurTeamName;         //我方队伍名称
    public UILabel LabOurKillHeroNum;         //我方击杀英雄数
    public UILabel LabOurMoneyNum;            //我方金钱数
    public UILabel LabOurDestroyTowerNum;     //我方击毁防御塔数


    public UILabel LabEnemyTeamName;        //对方队伍名称
    public UILabel LabEnemyKillHeroNum;          //对方击杀英雄数
    public UILabel LabEnemyMoneyNum;          //对方金钱数
    public UILabel LabEnemyDestroyTowerNum;      //对方击毁防御塔数


    public UILabel LabGameTimer;          //游戏时间


    public UILabel LabOurSmallDragonCount;              // 我方小龙数
    /// <summary>
    /// This is the enemy side's counterpart of LabOurSmallDragonCount.
    /// </summary>
    public UILabel LabEnemySmallDragonCount;

}
