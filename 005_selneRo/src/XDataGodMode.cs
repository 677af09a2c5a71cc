/*
 * God-mode menu built on the battle-mode base. It adds an extra-mode button and a long-audio
 * number, plus map and player-count modes that default to PVPMATCH3 and THREE_VS_THREE.
 */
using UnityEngine;

/// <summary>
/// 上帝模式菜单(team-name_{mapid}_{num})
/// </summary>
public class XDataGodMode : XDataBaseBattleMode
{
    #region SerializeField

    public GameObject extraBtn;                 //额外模式（单兵）的按钮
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

    protected override void Awake()
    {
        // The base Awake already binds this object under XDataGodMode, because GetType() returns
        // the runtime type. The next line calls bind again with the same arguments.
        base.Awake();
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
