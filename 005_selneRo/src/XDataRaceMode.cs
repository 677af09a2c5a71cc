using UnityEngine;

/// <summary>
/// 竞速模式菜单
/// </summary>
public class XDataRaceMode : XDataBaseBattleMode
{
    #region SerializeField

    public GameObject btnRace;                  //竞速按钮
    public GameObject btnExtra;
    public GameObject background1;              //排位按钮下面的背景
    public GameObject background2;              //约战按钮下面的背景
    public GameObject label1;                   //排位文字
    public GameObject label2;                   //约战文字
    public GameObject line;                     //分割线
    /// <summary>
    /// Plain int that selects the long voice line for the matching screen.
    /// </summary>
    public int longAudio;                       //对应匹配界面的长语音

    #endregion

    /// <summary>
    /// 地图模式
    /// </summary>
    public selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode mapMode = selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode.PVPMATCH3;

    /// <summary>
    /// 玩家人数模式
    /// </summary>
    public selneRo.Project.Assets.Scripts.DataManager.Combat.CombatPlayerNumberMode playerNum = selneRo.Project.Assets.Scripts.DataManager.Combat.CombatPlayerNumberMode.THREE_VS_THREE;

    /// <summary>
    /// Defaults to PVPMATCH3 and THREE_VS_THREE; scene values override them. base.Awake()
    /// binds the same name again.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
