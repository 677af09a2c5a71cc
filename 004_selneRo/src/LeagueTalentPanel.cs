/*
 * Drives the league talent screen for one hero at a time. On Init it subscribes to the league
 * talent manager, asks for hero talent data and requests server config 13. On the first Show it
 * waits a frame, wires up the hero list and has it click its first hero. Clicking a hero redraws
 * slots, frames, stars and the default selection from the manager's HeroTalentInfo; if no info
 * exists yet, it requests per-hero config and records the hero as able to reset without cost.
 * Activation changes the HeroTalentInfo locally and deducts talent stones. A reset starts with
 * PrepareResetTalent and is sent to the server only after a later activation passes
 * CheckResetIsSuccess; the mIsReset flag links these steps, and RenewReset rolls it back when the
 * hero changes or the panel hides.
 */
using PlayerUIManager;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using selneRo.DataManager.Talent;
using selneRo.GameLogic;
using selneRo.GameLogic.Others;
using selneRo.GameLogic.Others.ChargeSystem;
using selneRo.GameLogic.Others.Config;
using selneRo.GameLogic.Others.Config.Struct;
using selneRo.GameLogic.Others.TalentSystem;
using selneRo.GameLogic.UILogic;
using static selneRo.GameLogic.UILogic.UILogicEventDefine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Error;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.UIScript;
using selneRo.UIDataManager;
using cybeZo;

public class LeagueTalentPanel : HeroTalentDisplay
{
    /// <summary>
    /// Talent currently selected in the panel; set by SelectTalentItem and OnClickTalentItem and
    /// read by the activate button handler.
    /// </summary>
    public int curTalentID { get; private set; }

    /// <summary>
    /// Five slot frames, index i holding Center/TalentFrame_{i+1}; SetFrameAlpha addresses them by
    /// rank key minus one, so rank 3 lands on index 2.
    /// </summary>
    UIWidget[] mWgtFrames = new UIWidget[5];
    UIWidget mActive;
    UIWidget mReset;
    /// <summary>
    /// True from the moment a reset is prepared until it is sent to the server or rolled back by
    /// RenewReset; while true the activate button is drawn fully opaque.
    /// </summary>
    bool mIsReset;
    /// <summary>
    /// Set at the end of DelayInit so that later Show calls reuse the hero list instead of starting
    /// the coroutine again.
    /// </summary>
    bool mIsInitFinished;
    GameObject mHeroListObj;
    HeroListPanel mHeroListPanel;
    /// <summary>
    /// Hero ids that had no HeroTalentInfo when clicked; OnClickReset lets them reset without the
    /// cost prompt, and OnResetTalentOK removes them.
    /// </summary>
    List<int> mFreeResetList = new List<int>();

    protected override void Init()
    {
        base.Init();

        InitXData();
        InitComponent();

        AddListener();

        // The listeners are already in place when this request goes out, so an
        // onHeroTalentInfoChanged raised by its answer reaches this panel.
        TSingleton<TalentSystem>.GetInstance().leagueTalentMgr.RequestHeroTalent();

        // Key 13 is read back as ResetLeagueHeroTalentCostConfigData in OnClickReset; if that data
        // has not arrived by then, the paid reset path does nothing.
        TSingleton<ServerConfigManager>.GetInstance().RequestConfig(13);
    }

    protected override void OnDestroy()
    {
        // Drops the subscriptions on the hero list and the manager singleton, so their events no
        // longer call into this destroyed panel.
        RemoveListener();

        base.OnDestroy();
    }

    #region Logic

    /// <summary>
    /// Takes the enabled flag and hero list object from an optional XDataLeagueTalentPanel; without
    /// it mHeroListObj stays null and DelayInit never wires a hero list.
    /// </summary>
    void InitXData()
    {
        XDataLeagueTalentPanel data = GetComponent<XDataLeagueTalentPanel>();
        if(data == null) return;

        enabled = data.enabled;
        mHeroListObj = data.heroList;
    }

    /// <summary>
    /// Finds the five slot frames and the activate, reset and return buttons by fixed hierarchy
    /// paths, and routes clicks on the inherited talent item objects to OnClickTalentItem.
    /// </summary>
    void InitComponent()
    {
        Transform trans = transform;

        for(int i = 0; i < 5; i++)
        {
            string path = string.Format("Center/TalentFrame_{0}/TalentFrame", i + 1);
            UIWidget wgtFrame = trans.Find(path).GetComponent<UIWidget>();
            mWgtFrames[i] = wgtFrame;
        }

        GameObject objActive = trans.Find("Right/ActiveButton").gameObject;
        if(objActive)
        {
            mActive = objActive.GetComponent<UIWidget>();
            UIEventListener.Get(objActive).onClick = OnClickActive;
        }

        GameObject objReset = trans.Find("Center/ResetButton").gameObject;
        if(objReset)
        {
            mReset = objReset.GetComponent<UIWidget>();
            UIEventListener.Get(objReset).onClick = OnClickReset;
        }

        GameObject objReturn = trans.Find("TopRight/Button_Return").gameObject;
        if(objReturn)
        {
            UIEventListener.Get(objReturn).onClick = OnClickReturn;
        }

        if(mTalentItemObjs != null)
        {
            for(int i = 0; i < mTalentItemObjs.Length; i++)
            {
                UIEventListener.Get(mTalentItemObjs[i]).onClick = OnClickTalentItem;
            }
        }
    }

    /// <summary>
    /// Waits until the end of the frame before touching the hero list. It subscribes to
    /// ClickHeroItem only while mHeroListPanel is still null, so the handler is added once. It then
    /// marks init finished and has the list click its first hero.
    /// </summary>
    IEnumerator DelayInit()
    {
        yield return new WaitForEndOfFrame();

        DelayInitComponent();

        if(mHeroListObj != null && mHeroListPanel == null)
        {
            mHeroListPanel = mHeroListObj.GetComponent<HeroListPanel>();
            if(mHeroListPanel != null)
            {
                mHeroListPanel.ClickHeroItem += OnClickHeroItem;
            }
        }

        mIsInitFinished = true;

        if(mHeroListPanel != null)
        {
            mHeroListPanel.InitShow();
            mHeroListPanel.ClickFristHeroItem();
        }
    }

    #endregion


    #region Event

    void AddListener()
    {
        LeagueTalentMgr mgr = TSingleton<TalentSystem>.GetInstance().leagueTalentMgr;

        mgr.onHeroTalentInfoChanged += OnHeroTalentInfoChanged;
        mgr.onResetTalentOK += OnResetTalentOK;
    }

    void RemoveListener()
    {
        if(mHeroListPanel != null)
        {
            mHeroListPanel.ClickHeroItem -= OnClickHeroItem;
        }

        LeagueTalentMgr mgr = TSingleton<TalentSystem>.GetInstance().leagueTalentMgr;

        mgr.onHeroTalentInfoChanged -= OnHeroTalentInfoChanged;
        mgr.onResetTalentOK -= OnResetTalentOK;
    }

    #region UI Event

    void OnClickHeroItem(int heroId)
    {
        //更新重置状态
        RenewReset();

        // Any pending reset has been rolled back before the display switches to heroId.
        OnDisplay(heroId);

        //英雄可激活天赋列表
        HeroTalentInfo info = TSingleton<TalentSystem>.GetInstance().leagueTalentMgr.GetTalent(heroId);
        if (info != null)
        {
            UpdateHeroTalentInfo(info);
            SelectTalentItem(info);
            SetHeroStarsCount(GetHeroStars(info), false);
        }
        else
        {
            //发送消息，请求服务器下发重置代币
            TSingleton<ServerConfigManager>.GetInstance().RequestConfig(1000000 + heroId);
            // For hero 42 the requested key is 1000042; the hero is added to the list at most once
            // however often it is clicked.
            if (!mFreeResetList.Contains(heroId))
            {
                mFreeResetList.Add(heroId);
            }
        }
    }

    /// <summary>
    /// Ignores changes while the panel is inactive or for a hero other than the one shown. It is
    /// also called directly after a local activation or rollback to redraw slots, frames and stars.
    /// </summary>
    void OnHeroTalentInfoChanged(int heroId)
    {
        if(!gameObject.activeInHierarchy || heroID != heroId)
        {
            return;
        }

        HeroTalentInfo info = TSingleton<TalentSystem>.GetInstance().leagueTalentMgr.GetTalent(heroId);
        UpdateHeroTalentInfo(info);
        SelectTalentItem(info);

        SetFrameAlpha(heroId);
        SetHeroStarsCount(GetHeroStars(info), true);
    }

    /// <summary>
    /// Clears the hero's no-cost reset entry once the manager reports a successful reset.
    /// </summary>
    void OnResetTalentOK(int heroId)
    {
        if (mFreeResetList.Contains(heroId))
        {
            mFreeResetList.Remove(heroId);
        }
    }

    /// <summary>
    /// Uses the inherited DefaultSelectTalentID to pick the talent, highlights it, stores it as
    /// curTalentID, then refreshes the button alpha and the info text; null info leaves the
    /// selection as it was.
    /// </summary>
    void SelectTalentItem(HeroTalentInfo info)
    {
        if(info == null)
        {
            return;
        }

        int defaultSelectTalentID = DefaultSelectTalentID(info);
        HeroTalentState state = info.GetTalentState(defaultSelectTalentID);

        OnSelectTalentItem(defaultSelectTalentID, state);
        curTalentID = defaultSelectTalentID;

        SetActivedButtonState();

        //选择激活天赋 显示天赋信息
        ShowTalentInfo(curTalentID);
    }

    /// <summary>
    /// The hint for the selected talent is shown first whatever its state. Then only a CanActived
    /// talent whose cost fits the stone count is activated locally: with 3 stones a cost of 2
    /// passes, with 1 stone it plays the failure sound.
    /// </summary>
    void OnClickActive(GameObject go)
    {
        //客户端天赋状态 => 激活中，请求服务器激活天赋
        HeroTalentInfo info = TSingleton<TalentSystem>.GetInstance().leagueTalentMgr.GetTalent(heroID);
        if(info != null)
        {
            //弹出详细文本提示信息
            ShowActiveTalentMessageInfo(info, curTalentID);
            if (info.GetTalentState(curTalentID) == HeroTalentState.CanActived)
            {
                //添加星级
                int count = TSingleton<TalentDataManager>.GetInstance().GetDepleteCountByTalentID(curTalentID);
                bool canActived = info.TalentStoneTotalCount >= count;
                PlayActiveAudio(curTalentID, canActived);
                if (canActived)
                {
                    // The talent is added and its effect played before the stones are taken, and
                    // OnHeroTalentInfoChanged then redraws from the updated info.
                    info.AddActivedTalentID(curTalentID);
                    SetActiveTalentEffect(GetTalentItemByTalentID(curTalentID));
                    //完成天赋后 扣除消耗的天赋石
                    info.DepleteTalentStone(count);
                    OnHeroTalentInfoChanged(heroID);
                }
            }
            else
            {
                //播放error，无法激活的声音
                PlayActiveAudio(curTalentID, false);
            }
        }

        //检验重置是否成功
        if (mIsReset && info != null && CheckResetIsSuccess(info))
        {
            //激活天赋一次就消耗，直接发消息给服务器，省流量
            TSingleton<TalentSystem>.GetInstance().leagueTalentMgr.RequestResetHeroTalent(1005, heroID, info.ActivedTalentList);
            mIsReset = false;
        }
    }

    /// <summary>
    /// Rolls back an unsent reset by calling SyncActivedList(true) on the hero's info, redrawing
    /// and clearing the flag; it does nothing when no reset is pending.
    /// </summary>
    void RenewReset()
    {
        if (mIsReset)
        {
            HeroTalentInfo info = TSingleton<TalentSystem>.GetInstance().leagueTalentMgr.GetTalent(heroID);
            if (info != null)
                info.SyncActivedList(true);
            OnHeroTalentInfoChanged(heroID);
            mIsReset = false;
        }
    }

    /// <summary>
    /// 激活天赋点击事件
    /// 显示文本信息提示当前精神匮乏或前置条件未达成
    /// </summary>
    /// <param name="info"></param>
    /// <param name="talentId"></param>
    void ShowActiveTalentMessageInfo(HeroTalentInfo info, int talentId)
    {
        //精神等级是否满足
        bool isFillTalentStoneLv = CheckIsFillActiveCondition(info, talentId);
        // The stone condition is checked before the state, so a locked talent with too few stones
        // shows only the stone message; CanActived and any other state show nothing.
        if (!isFillTalentStoneLv)
        {
            //精神不足
            var talentNoStoneMessage = UIStringHelper.GetErrorInfo(154);
            UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"]).ShowMessage(talentNoStoneMessage, MessageTipType.Default);
            return;
        }

        //前置天赋是否激活
        var state = info.GetTalentState(talentId);
        if (state == HeroTalentState.BeLocking)
        {
            var talentLockMessage = UIStringHelper.GetUIStringInfo(30);
            UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"]).ShowMessage(talentLockMessage, MessageTipType.Default);
            return;
        }
        else if (state == HeroTalentState.NotMaxCondition || state == HeroTalentState.Actived)
        {
            //该天赋不可激活
            var noCanActiveMessage = UIStringHelper.GetErrorInfo(153);
            UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"]).ShowMessage(noCanActiveMessage, MessageTipType.Default);
            return;
        }
    }

    /// <summary>
    /// 检验重置是否成功
    /// </summary>
    /// <returns></returns>
    bool CheckResetIsSuccess(HeroTalentInfo info)
    {
        // Passes when both lists exist and the current list is at least as long as the backup:
        // backup 3 with current 3 passes, with current 2 it fails.
        var lastList = info.ActivedTalentListBackup;
        var currentList = info.ActivedTalentList;
        if (lastList != null && currentList != null && lastList.Count <= currentList.Count)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 重置按钮
    /// 消耗多少代币
    /// 消息通知
    /// </summary>
    /// <param name="go"></param>
    void OnClickReset(GameObject go)
    {
        // Heroes in the no-cost list start the reset at once, with no prompt and no money check.
        if (mFreeResetList.Contains(heroID))
        {
            mIsReset = true;
            TSingleton<TalentSystem>.GetInstance().leagueTalentMgr.PrepareResetTalent(heroID);
            return;
        }

        // Without the config requested in Init, the click is ignored.
        var data = TSingleton<ServerConfigManager>.GetInstance().GetConfigData<ResetLeagueHeroTalentCostConfigData>(13);
        if(data == null)
        {
            return;
        }

        var mResetConsume = data.costNum;
        var mResetMessage = string.Format(UIStringHelper.GetUIStringInfo(3533), mResetConsume);
        var messageBox = UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"]);
        // mIsReset is set and the reset prepared only inside the CheckMoney callback, which runs
        // after the player confirms the cost shown in the message.
        messageBox.ShowMessage(mResetMessage, () => {
            //检验消耗
            UITools.CheckMoney(data.costType, mResetConsume, () =>
            {
                mIsReset = true;
                TSingleton<TalentSystem>.GetInstance().leagueTalentMgr.PrepareResetTalent(heroID);
            });
        }, MessageTipType.Default);
    }

    /// <summary>
    /// Waits a frame, then looks up the error entry whose id ChargeSystem exposes as
    /// QuickJumpChargeErrorID and raises E_ShowMessageOK with its description.
    /// </summary>
    IEnumerator ShowQuickCharge()
    {
        yield return new WaitForEndOfFrame();

        ErrorData errorData = null;
        TSingleton<ErrorManager>.GetInstance().GetData(TSingleton<ChargeSystem>.GetInstance().QuickJumpChargeErrorID, out errorData);
        if (errorData != null)
        {
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(EUILogicEvent.E_ShowMessageOK, errorData.ErrorDesc);
        }
    }

    /// <summary>
    /// 返回按钮
    /// </summary>
    /// <param name="go"></param>
    void OnClickReturn(GameObject go)
    {
        TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.MainPlayer);
    }

    /// <summary>
    /// Selecting a talent leaves mIsReset untouched, so the button alpha still reflects only
    /// whether a reset is pending.
    /// </summary>
    void OnClickTalentItem(GameObject go)
    {
        TalentItem item = go.GetComponent<TalentItem>();
        if(item == null)
        {
            return;
        }

        curTalentID = item.talentID;

        //选择激活天赋 显示天赋信息
        ShowTalentInfo(curTalentID);

        //显示激活状态
        HeroTalentInfo info = TSingleton<TalentSystem>.GetInstance().leagueTalentMgr.GetTalent(this.heroID);
        UpdateAllTalentItemState(curTalentID, info);

        //更新激活天赋按钮状态
        SetActivedButtonState();
    }

    #endregion

    #region Display


    /// <summary>
    /// 设置底框状态
    /// </summary>
    /// <param name="heroId"></param>
    void SetFrameAlpha(int heroId)
    {
        //设置单个底框状态解决方法
        //Alpha透明度
        //已激活 0.15f
        //可激活 0.8f
        //未来可激活 0.4f
        //未解锁 0.4f

        UpdateHeroTalentRankState(heroId);
        // Only rank keys up to 5 are applied. Any state other than the five listed, such as
        // NotMaxCondition, keeps alpha 0 and hides its frame.
        foreach (int key in mHeroTalentRankState.Keys)
        {
            if (key <= 5)
            {
                HeroTalentState state = mHeroTalentRankState[key];
                float alpha = 0;
                if (state == HeroTalentState.Actived)
                {
                    alpha = 0.15f;
                }
                else if (state == HeroTalentState.CanActived)
                {
                    alpha = 0.8f;
                }
                else if (state == HeroTalentState.NoCondition)
                {
                    alpha = 0.4f;
                }
                else if (state == HeroTalentState.BeLocking)
                {
                    alpha = 0.4f;
                }
                else if (state == HeroTalentState.NormalState)
                {
                    alpha = 0.4f;
                }
                mWgtFrames[key - 1].alpha = alpha;
            }
        }
    }

    void SetActivedButtonState()
    {
        // Full opacity while a reset is pending, 0.6 otherwise.
        mActive.alpha = (mIsReset ?  1 :  0.6f);
    }
    #endregion

    #endregion

    /// <summary>
    /// The first Show starts DelayInit by name. Later Shows reinitialise the hero list and reselect
    /// its first hero directly.
    /// </summary>
    public override void Show()
    {
        base.Show();

        if(mIsInitFinished)
        {
            if(mHeroListPanel != null)
            {
                mHeroListPanel.InitShow();
                mHeroListPanel.ClickFristHeroItem();
            }
        }
        else
        {
            StartCoroutine("DelayInit");
        }
    }

    public override bool Hide()
    {
        // A pending reset is rolled back before hiding, so leaving the panel does not keep an
        // unsent reset.
        RenewReset();

        return base.Hide();
    }
}
