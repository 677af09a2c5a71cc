using UnityEngine;

/// <summary>
/// PVE模式菜单
/// </summary>
public class XDataPVEMode : XDataBaseBattleMode
{
    #region SerializeField

    /// <summary>
    /// Activity button for the PVE menu.
    /// </summary>
    public GameObject activeButton;         //活动按钮，相对于其它功能明显放大并带有动画特效

    #endregion

    /// <summary>
    /// 地图模式
    /// </summary>
    public selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode mapMode = selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode.PVEMATCH;

    /// <summary>
    /// 玩家人数模式
    /// </summary>
    public selneRo.Project.Assets.Scripts.DataManager.Combat.CombatPlayerNumberMode playerNum = selneRo.Project.Assets.Scripts.DataManager.Combat.CombatPlayerNumberMode.ONE_VS_ONE;

    /// <summary>
    /// Defaults to PVEMATCH and ONE_VS_ONE; a public field's value saved in the scene takes the place
    /// of these initializers.
    /// </summary>
    protected override void Awake()
    {
        // base.Awake() binds with the same runtime type name, so the next line binds the same name
        // a second time.
        base.Awake();
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }

}
