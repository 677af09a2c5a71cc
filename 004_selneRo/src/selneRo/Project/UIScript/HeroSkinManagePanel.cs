/*
 * Shows the skins of the hero that HeroManagePageMgr currently shows. Every Show rebuilds the list
 * under skinItemRoot through a DragPanelManager using "HeroSkinManageItem" items, then resets the
 * list position. The return button switches the game state back to the game hall.
 */
using UnityEngine;
using selneRo.DataManager.Stroe;
using selneRo.GameLogic;

using selneRo.DataManager;
using selneRo.DataManager.HeroSkins;
using selneRo.GameLogic.GameHallLogic.HeroManagePage;
using selneRo.GameLogic.UILogic;
using cybeZo;

using selneRo.Project.Assets.Scripts.GameStates;

namespace selneRo.Project.UIScript
{
/// <summary>
/// 英雄皮肤界面
/// </summary>
public class HeroSkinManagePanel : NGUIBasePanel
{
    public Transform skinItemRoot;

    private DragPanelManager mDragPanelMgr;

    #region 基础接口

    protected override void Awake()
    {
        // References from an XDataHeroSkinManagePanel on the same object are copied before
        // base.Awake runs.
        var self = GetComponent<XDataHeroSkinManagePanel>();
        if (self != null)
        {
            this.enabled = self.enabled;
            this.skinItemRoot = self.skinItemRoot;
        }

        base.Awake();
    }

    protected override void Initialize()
    {
        InitComponent();
        InitButtonEvent();
    }

    private void InitComponent()
    {
        // Needs skinItemRoot to be assigned already, either in the inspector or from the XData
        // copy in Awake.
        mDragPanelMgr = new DragPanelManager(skinItemRoot);
    }

    // 初始化控件事件
    private void InitButtonEvent()
    {
        UIEventListener.Get(_cachedTransform.Find("Animation/Anchor_TopRight/Button_Return").gameObject).onClick = OnClickClose;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
    #endregion

    #region 显示控制

    public override void Show()
    {
        base.Show();

        ShowSkin();
    }

    public override bool Hide()
    {
        return base.Hide();
    }
    #endregion
    #region 界面
    private void ShowSkin()
    {
        // The hero is read on each Show, so reopening the panel picks up a changed hero.
        int heroId = HeroManagePageMgr.GetInstance().CurShowHeroID;

        var skinDatas = HeroSkinsDataManager.GetInstance().GetHeroSkinList(heroId);

        // The item type string is the value that HeroSkinManageItem.GetItemType returns.
        mDragPanelMgr.UpdateItems<HeroSkinsData>("HeroSkinManageItem", skinDatas);
        mDragPanelMgr.ResetPanelPosition();
    }
    #endregion

    #region 按钮
    private void OnClickClose(GameObject go)
    {
        // Closing works by changing the game state rather than by hiding this panel directly.
        GameStateManager.GetInstance().ChangeState(GameState.GameHall);
    }
    #endregion
}
}
