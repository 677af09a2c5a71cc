/*
 * Holds the talent-info page reference and binds its GameObject by type name on Awake.
 */
using UnityEngine;

/// <summary>
/// 专精相关界面
/// </summary>
public class XDataHeroTalentManagePanel : XDataNGUIBasePanel
{
    #region SerializeField

    //专精分页
    public XDataTalentInfo xTalentInfo;

    #endregion

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
