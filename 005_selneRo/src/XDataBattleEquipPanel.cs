using UnityEngine;
/// <summary>
/// 战斗中显示的装备HUD
/// </summary>
public class XDataBattleEquipPanel : MonoBehaviour
{

    /// <summary>
    /// Equipment slot objects, sized in the Inspector.
    /// </summary>
    public GameObject[] EquipArray;

    /// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {
        // Binds under the runtime type name.
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
