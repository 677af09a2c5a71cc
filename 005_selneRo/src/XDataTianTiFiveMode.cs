using UnityEngine;

/// <summary>
/// 天梯模式菜单
/// </summary>
public class XDataTianTiFiveMode : XDataBaseBattleMode
{
    #region SerializeField

    public GameObject extraBtn;                 //额外模式（单兵）的按钮

    public GameObject grade;                    //段位按钮
    public GameObject promotion;                //关卡按钮
    public UILabel gradeTime;                   //段位表现 练习时长
    public UILabel maxGradeTime;                //段位表现 通关时间
    public Transform[] promotionTime;           //关卡可选项

    #endregion

    /// <summary>
    /// 地图模式
    /// </summary>
    public selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode mapMode = selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode.PVPMATCH4;

    /// <summary>
    /// 玩家人数模式
    /// </summary>
    public selneRo.Project.Assets.Scripts.DataManager.Combat.CombatPlayerNumberMode playerNum = selneRo.Project.Assets.Scripts.DataManager.Combat.CombatPlayerNumberMode.FIVE_VS_FIVE;

    /// <summary>
    /// Defaults to PVPMATCH4 and FIVE_VS_FIVE. The fields match XDataTianTiMode; only the
    /// defaults and the registered name differ.
    /// </summary>
    protected override void Awake()
    {
        // base.Awake() binds the same runtime type name, so the next line repeats it.
        base.Awake();
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
