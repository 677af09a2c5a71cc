/*
 * Base for the battle-mode menus. It holds a background texture, a lock cover object and a team
 * mode, and on Awake binds its GameObject to CodeUpdateManager under its type name.
 */
using UnityEngine;

/// <summary>
/// 对战模式菜单基类
/// </summary>
public class XDataBaseBattleMode : MonoBehaviour
{
    #region SerializeField

    public UITexture background;                //背景图，cybeZo.Common.UIHelper.SetUIBackground用
    public GameObject lockObj;                  //功能未开启时遮挡按钮的对象，以便于检测
    public selneRo.Project.Assets.Scripts.DataManager.Combat.CombatTeamMode teamMode;              //队伍模式，加入一个副本队伍
    #endregion

    protected virtual void Awake()
    {
        // GetType() returns the runtime type, so a subclass that calls base.Awake() is bound under
        // its own class name.
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
