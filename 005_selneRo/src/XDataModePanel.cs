/*
 * Battle-mode panel holding the ranked choice, 5v5 choice and mode-center objects. On Awake it
 * binds its GameObject to CodeUpdateManager by type name.
 */
using UnityEngine;

/// <summary>
/// 对战模式界面
/// </summary>
public class XDataModePanel : XDataNGUIBasePanel
{
    #region SerializeReference

    public GameObject objChoosingRank;      //排位赛选择界面
    public GameObject objChoosing5v5;       //5v5对战模式选择界面
    public GameObject objModeCenter;        //对战模式菜单：排位、5v5、设置、往期皮肤等

    #endregion

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
