/*
 * Shows the talent items of the hero that HeroManagePageMgr currently shows. Init runs lazily on
 * the first Show: it finds or adds the TalentInfo component referenced by
 * XDataHeroTalentManagePanel, wires the edit button, and subscribes to talent clicks and hero
 * changes. InitShow reloads the hero's TalentData list into allList, fills TalentInfo with items,
 * item states and frame states, and selects a default item. InitShow runs on every Show, and on
 * every hero change while the panel is visible. Clicking a talent marks it learned or in learning
 * and sets every other talent to its stored state.
 */
using UnityEngine;
using System.Collections.Generic;
using selneRo.DataManager;
using selneRo.GameLogic;
using PlayerUIManager;


using cybeZo;
using selneRo.DataManager;
using selneRo.GameLogic.GameHallLogic.HeroManagePage;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.DataManager.Talent;
using selneRo.GameLogic.Others.TalentSystem;

namespace selneRo.Project.UIScript
{
public class HeroTalentManagePanel: NGUIBasePanel
{
    public int CurrentHeroID { get; private set; }
    private TalentInfo mTalentInfo;
    private HeroTalentInfo heroTalentInfo;


    /// <summary>
    /// Guards Init so components and listeners are set up once, on the first Show.
    /// </summary>
    private bool bInit = false;
    public override void Show()
    {
        if (!bInit)
            Init();
        base.Show();
        InitShow();
    }

    public override bool Hide()
    {
        return base.Hide();
    }

    protected override void OnDestroy()
    {
        // Also runs when Init never happened; removing a handler that was never added has no
        // effect on a C# event.
        _RemoveListener();
        base.OnDestroy();
    }

    private void Init()
    {
        _InitComponent();
        _InitListener();
        bInit = true;
    }

    private void _InitComponent()
    {
        var self = GetComponent<XDataHeroTalentManagePanel>();
        if (self != null)
        {
            this.enabled = self.enabled;
            // If the XData component is absent, mTalentInfo stays null and every TalentInfo call
            // below is skipped by its null check.
            mTalentInfo = self.xTalentInfo.gameObject.GetComponent<TalentInfo>();
            if (mTalentInfo == null)
            {
                mTalentInfo = self.xTalentInfo.gameObject.AddComponent<TalentInfo>();
            }
        }

        Transform trans = transform;
        // The edit button is optional; without this child path no edit handler is wired.
        Transform btnTrans = trans.Find("Animation/Button");
        if (btnTrans != null)
        {
            UIEventListener.Get(btnTrans.gameObject).onClick = _OnClickEditor;
        }
    }

    private void _InitListener()
    {
        if (mTalentInfo != null)
        {
            mTalentInfo.OnClickTalentItem += OnClickTalentItem;
        }

        // This singleton subscription is removed in _RemoveListener, which OnDestroy calls.
        HeroManagePageMgr.GetInstance().onShowHeroIDChanged += OnShowHeroIDChanged;
    }

    private void _RemoveListener()
    {
        if (mTalentInfo != null)
        {
            mTalentInfo.OnClickTalentItem -= OnClickTalentItem;
        }

        HeroManagePageMgr.GetInstance().onShowHeroIDChanged -= OnShowHeroIDChanged;
    }

    private void InitShow()
    {
        CurrentHeroID = HeroManagePageMgr.GetInstance().CurShowHeroID;

        // Stored in a field so OnClickTalentItem can match clicks against the same list that was
        // shown.
        allList = TalentDataManager.GetInstance().GetDataListByHeroID(CurrentHeroID);

        // May be null when the hero has no talent info; it is passed to SetTalentItemsState as it
        // is.
        HeroTalentInfo mHeroTalentInfo = TalentSystem.GetInstance().GetTalentInfoByHeroID(CurrentHeroID);
        if (mTalentInfo != null)
        {
            mTalentInfo.ShowTalentInfo(allList);
            mTalentInfo.SetTalentItemsState(mHeroTalentInfo);
            _SetTalentFrameState(CurrentHeroID);
            mTalentInfo.DefaultSelectedTalentItem();
        }
    }

    /// <summary>
    /// Calls SetFrameState once for each talent, using the talent's Cluster as the frame index. A
    /// cluster shared by several talents therefore receives several calls, in list order. With no
    /// hero talent info, every frame gets StateNotInLearn. Null list entries are skipped.
    /// </summary>
    private void _SetTalentFrameState(int heroId)
    {
        List<TalentData> list = TalentDataManager.GetInstance().GetDataListByHeroID(heroId);

        HeroTalentInfo mHeroTalentInfo = TalentSystem.GetInstance().GetTalentInfoByHeroID(heroId);
        if (mHeroTalentInfo != null)
        {
            if (list != null)
            {
                for (int i = 0, count = list.Count; i < count; i++)
                {
                    TalentData itemData = list[i];
                    if (itemData == null)
                        continue;

                    int clusterIndex = itemData.Cluster;

                    HeroTalentState state = mHeroTalentInfo.GetTalentState(itemData.TalentID);

                    //显示装备状态  显示学习状态不显示装备锁住图标
                    if (state == HeroTalentState.StateEquipped)
                    {
                        state = HeroTalentState.StateLearned;
                    }

                    if (mTalentInfo != null)
                        mTalentInfo.SetFrameState(clusterIndex, state);
                }
            }
        }
        else
        {
            if (list != null)
            {
                for (int i = 0, count = list.Count; i < count; i++)
                {
                    TalentData itemData = list[i];
                    if (itemData == null)
                        continue;

                    int clusterIndex = itemData.Cluster;

                    //显示锁状态
                    if (mTalentInfo != null)
                        mTalentInfo.SetFrameState(clusterIndex, HeroTalentState.StateNotInLearn);
                }
            }
        }
    }
    #region 响应事件
    /// <summary>
    /// 选择宝石改变
    /// </summary>
    /// <param name="item"></param>
    private void OnClickTalentItem(TalentItem item)
    {
        // Example with talents A, B and C where B is clicked. B becomes StateLearned if
        // CheckIsActived is true, otherwise StateInLearn. A and C get their stored state from the
        // hero's talent info, or StateNotInLearn if there is none. Nothing happens before the
        // first InitShow, while allList is still null.
        if (allList != null&& item!= null)
        {
            for (int i = 0, count = allList.Count; i < count; i++)
            {
                if (allList[i].TalentID == item.talentID)
                {
                    int talentId = item.talentID;

                    bool isActiveState = TalentSystem.GetInstance().CheckIsActived(CurrentHeroID, talentId);
                    HeroTalentState state = isActiveState ? HeroTalentState.StateLearned : HeroTalentState.StateInLearn;

                    if (mTalentInfo != null)
                        mTalentInfo.SetTalentItemState(talentId, state);
                }
                else
                {
                    int itemId = allList[i].TalentID;

                    //非选中状态
                    HeroTalentInfo heroInfo = TalentSystem.GetInstance().GetTalentInfoByHeroID(CurrentHeroID);
                    if (heroInfo != null)
                    {
                        HeroTalentState state = heroInfo.GetTalentState(itemId);
                        if (mTalentInfo != null)
                            mTalentInfo.SetTalentItemState(itemId, state);
                    }
                    else if (mTalentInfo != null)
                        mTalentInfo.SetTalentItemState(itemId, HeroTalentState.StateNotInLearn);
                }
            }
        }
    }
    #endregion

    #region 编辑增幅
    private void _OnClickEditor(GameObject go)
    {
        // Both jump-state fields are set before the switch to GameState.GemOp. TalentPanel is then
        // shown for CurrentHeroID.
        UIJumpStateManager.GetInstance().gemInitPanel = GemPage.Talent;
        UIJumpStateManager.GetInstance().gemReturnState = GameState.TalentDesign;
        GameStateManager.GetInstance().ChangeState(GameState.GemOp);

        PlayerUIManager.UIManager.Instance.GetPanel<TalentPanel>(UIPrefabManager.UIDefine["TalentPanel"], true).Show(CurrentHeroID);
    }
    #endregion

    private void OnShowHeroIDChanged( int heroID)
    {
        // A hidden panel ignores hero changes; the next Show reads the current hero through
        // InitShow anyway.
        if (IsShow)
        {
            InitShow();
        }
    }
    /// <summary>
    /// Null until the first InitShow; it is replaced on every InitShow.
    /// </summary>
    List<TalentData> allList;
}
}
