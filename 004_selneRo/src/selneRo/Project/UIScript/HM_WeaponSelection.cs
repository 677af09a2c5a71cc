/*
 * Holds one process-wide selected weapon id in a static notifier. The id starts at -1, meaning
 * nothing is selected. SelectItem writes the id, and callers register or remove listeners that
 * take two ints through the static methods below.
 */
using UnityEngine;
using UnityEngine.Events;

namespace selneRo.Project.UIScript
{
/// <summary>
/// 主要用于选择武器
/// </summary>
public class HM_WeaponSelection
{
    #region 数据

    static private cybeZo.TSimpleNotifier<int> curSelectWeaponID = new cybeZo.TSimpleNotifier<int>(-1);

    /// <summary>
    /// Returns the current value of curSelectWeaponID. It is -1 until SelectItem is first called
    /// and again after Clear.
    /// </summary>
    static public int CurSelectSkinID
    {
        get { return curSelectWeaponID.Value; }
    }

    #endregion

    #region 核心逻辑
    /// <summary>
    /// 设置一个物品,调用此函数将会触发监听事件
    /// </summary>
    /// <param name="weaponId"></param>
    static public void SelectItem(int weaponId)
    {
        curSelectWeaponID.Value = weaponId;
    }

    static public void AddSelectionListener(UnityAction<int, int> listener)
    {
        // A null listener is ignored instead of being handed to the notifier.
        if (null == listener) return;
        curSelectWeaponID.AddListener(listener);
    }

    static public void RemoveSelectionListener(UnityAction<int, int> listener)
    {
        if (null == listener) return;
        curSelectWeaponID.RemoveListener(listener);
    }

    static public void Clear()
    {
        // Resets the id to its initial -1 through the same Value setter that SelectItem uses.
        curSelectWeaponID.Value = -1;
    }
    #endregion
}
}
