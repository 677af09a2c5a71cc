using UnityEngine;

/// <summary>
/// PVP五人模式菜单
/// </summary>
public class XDataPVPFiveMode : XDataBaseBattleMode
{
    /// <summary>
    /// 地图模式
    /// </summary>
    public selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode mapMode = selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode.PVPMATCH4;

    /// <summary>
    /// 玩家人数模式
    /// </summary>
    public selneRo.Project.Assets.Scripts.DataManager.Combat.CombatPlayerNumberMode playerNum = selneRo.Project.Assets.Scripts.DataManager.Combat.CombatPlayerNumberMode.FIVE_VS_FIVE;

    /// <summary>
    /// The defaults, PVPMATCH4 and FIVE_VS_FIVE, are replaced by any value saved in the scene.
    /// </summary>
    protected override void Awake()
    {
        // base.Awake() already binds this runtime type name, so the next line repeats the same
        // bind.
        base.Awake();
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
