using UnityEngine;

/// <summary>
/// PVP模式菜单(team-name_{mapid}_{num})
/// </summary>
public class XDataPVPOneMode : XDataBaseBattleMode
{
    /// <summary>
    /// 地图模式
    /// </summary>
    public selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode mapMode = selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode.PVPMATCH1;

    /// <summary>
    /// 玩家人数模式
    /// </summary>
    public selneRo.Project.Assets.Scripts.DataManager.Combat.CombatPlayerNumberMode playerNum = selneRo.Project.Assets.Scripts.DataManager.Combat.CombatPlayerNumberMode.ONE_VS_ONE;

    /// <summary>
    /// Defaults to PVPMATCH1 and ONE_VS_ONE; values saved in the scene override them.
    /// </summary>
    protected override void Awake()
    {
        // base.Awake() already binds this runtime type name, so the next line repeats the same
        // bind.
        base.Awake();
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
