/*
 * Five-player PVP menu data. It adds hand-effect objects to the battle-mode base, and its map and
 * player-count modes default to PVPMATCH4 and FIVE_VS_FIVE; values serialized in the scene replace
 * these defaults.
 */
using UnityEngine;

/// <summary>
/// PVP5人模式菜单
/// </summary>
public class XDataPVPFiveModeMenu : XDataBaseBattleMode
{
    #region SerializeField

    public GameObject[] efffect5v5;               //手型特效 - 5v5
    #endregion
    /// <summary>
    /// 地图模式
    /// </summary>
    public selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode mapMode = selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode.PVPMATCH4;

    /// <summary>
    /// 玩家人数模式
    /// </summary>
    public selneRo.Project.Assets.Scripts.DataManager.Combat.CombatPlayerNumberMode playerNum = selneRo.Project.Assets.Scripts.DataManager.Combat.CombatPlayerNumberMode.FIVE_VS_FIVE;

    protected override void Awake()
    {
        // This call already binds the object under this subclass's name, and the next line binds
        // it again.
        base.Awake();
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
