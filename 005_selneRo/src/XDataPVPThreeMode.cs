using UnityEngine;

/// <summary>
/// PVP三人模式菜单
/// </summary>
public class XDataPVPThreeMode : XDataBaseBattleMode
{
    /// <summary>
    /// 地图模式
    /// </summary>
    public selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode mapMode = selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode.PVPMATCH3;

    /// <summary>
    /// 玩家人数模式
    /// </summary>
    public selneRo.Project.Assets.Scripts.DataManager.Combat.CombatPlayerNumberMode playerNum = selneRo.Project.Assets.Scripts.DataManager.Combat.CombatPlayerNumberMode.THREE_VS_THREE;

    /// <summary>
    /// Defaults to PVPMATCH3 and THREE_VS_THREE; values saved in the scene override them.
    /// </summary>
    protected override void Awake()
    {
        // base.Awake() binds the same name and object, so the next line repeats that bind.
        base.Awake();
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}

/// <summary>
/// PVP双人模式菜单
/// </summary>
public class XDataPVPTwoMode : XDataBaseBattleMode
{
    /// <summary>
    /// 地图模式
    /// </summary>
    public selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode mapMode = selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode.PVPMATCH2;

    /// <summary>
    /// 玩家人数模式
    /// </summary>
    public selneRo.Project.Assets.Scripts.DataManager.Combat.CombatPlayerNumberMode playerNum = selneRo.Project.Assets.Scripts.DataManager.Combat.CombatPlayerNumberMode.TWO_VS_TWO;

    /// <summary>
    /// This class sits in the three-player file; it defaults to PVPMATCH2 and TWO_VS_TWO and
    /// registers under XDataPVPTwoMode.
    /// </summary>
    protected override void Awake()
    {
        // base.Awake() already binds this runtime type name, so the next line repeats it.
        base.Awake();
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
