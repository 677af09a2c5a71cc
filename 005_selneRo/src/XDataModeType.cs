using UnityEngine;

/// <summary>
/// 模式数据绑定脚本
/// </summary>
public class XDataModeType : MonoBehaviour
{
    #region SerializeField

    /// <summary>
    /// Background, lock cover and team mode for one mode entry.
    /// </summary>
    public UITexture background;                            //背景图，cybeZo.Common.UIHelper.SetUIBackground用
    public GameObject lockObject;                           //功能未开启时遮挡按钮的对象，以便于检测
    public selneRo.Project.Assets.Scripts.DataManager.Combat.CombatTeamMode teamMode;                          //队伍模式，加入一个副本队伍

    /// <summary>
    /// 地图模式
    /// </summary>
    [HideInInspector, SerializeField]
    public selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode mapMode = selneRo.Project.Assets.Scripts.DataManager.Combat.CombatMapMode.PVPMATCH1;

    /// <summary>
    /// 玩家人数模式
    /// </summary>
    [HideInInspector, SerializeField]
    public selneRo.Project.Assets.Scripts.DataManager.Combat.CombatPlayerNumberMode playerNumMode = selneRo.Project.Assets.Scripts.DataManager.Combat.CombatPlayerNumberMode.ONE_VS_ONE;

    #endregion

    /// <summary>
    /// The hidden map and player count fields stay serialized, so values saved in the scene
    /// override the PVPMATCH1 and ONE_VS_ONE defaults without showing in the Inspector.
    /// </summary>
    void Awake()
    {
        // Registers under the runtime type name when the object wakes.
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
