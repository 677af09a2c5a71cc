/*
 * Holds references to the middle gem info view and the right-side page list, and binds its
 * GameObject in Awake under the runtime class name.
 */
using UnityEngine;
using selneRo;

public class XDataHeroGemManagePanel : XDataNGUIBasePanel
{
    /// <summary>
    /// 中间的宝石信息展示
    /// </summary>
    public XDataGemEquipInfo xGemEquipInfo;
    /// <summary>
    /// 右侧的页面切换列表
    /// </summary>
    public XDataChooseInscriptionPage xGemPageList;
    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
