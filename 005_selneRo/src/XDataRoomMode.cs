/*
 * Room-mode menu that adds no fields to the battle-mode base and only binds again on Awake.
 */
using UnityEngine;

/// <summary>
/// 房间模式菜单
/// </summary>
public class XDataRoomMode : XDataBaseBattleMode
{
    protected override void Awake()
    {
        base.Awake();
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
