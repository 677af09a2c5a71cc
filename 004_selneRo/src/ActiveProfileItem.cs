/*
 * Fills and drives one row of the activity list shown by ActiveProfilePanel. Awake copies widget
 * references from an XDataActiveProfileItem on the same object and hooks up the detail button. The
 * panel's scroll view then calls ShowItemInfo for each row it binds, which writes the remaining
 * time, the new tag, the name and its colour, and the striped background. A click on the detail
 * button opens the store, gem or package screen chosen from the row's type, then closes the owning
 * panel without its hide animation.
 */
using System;
using selneRo.DataManager.UI;
using selneRo.GameLogic;
using selneRo.GameLogic.GameStrategy;
using selneRo.GameLogic.Others.Config.ConfigDefine;
using selneRo.GameLogic.Others.PackageSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Stroe;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.UIScript;
using cybeZo;
using UnityEngine;

public class ActiveProfileItem : MonoBehaviour
{
    /// <summary>
    /// A row counts as new only when 1 or 2 whole days remain. Zero days, or 3 or more, leaves it
    /// unmarked.
    /// </summary>
    private const int NEW_ACTIVE_LIMIT_DAYS = 3;

    private UILabel mActiveNameLabel;
    private UILabel mRemainTimeLabel;
    private GameObject mNewTagObj;
    private GameObject mDetaiBtn;
    /// <summary>
    /// Raw type value of the bound row. It serves as the key into the operator activity dictionary
    /// and, in Jump, as the package page.
    /// </summary>
    private int mActivePage;
    private bool mIsNew = false;
    private PackageMenuPanel mPackageMenuPanel;
    private ActiveProfilePanel mListPanel;
    private GameObject mBg;
    private DynamicScrollItem mDynamicItem;
    /// <summary>
    /// Colour channels are given as 0–255 values and divided by 255 to reach Unity's 0–1 range.
    /// Alpha stays at its default of 1.
    /// </summary>
    private Color mCommonClr = new Color(133 / (float)0xff, 131 / (float)0xff, 133 / (float)0xff);
    private Color mNewClr = new Color(252 / (float)0xff, 251 / (float)0xff, 181 / (float)0xff);

    //Ordinary：100，Temporary：80，TemporaryTexture：60，DiscountCommodity,
    public ActiveProfilePanel.ItemType type { get; private set; }

    //初始化
    void Awake()
    {
        // References must be copied before Init runs, because InitComponent only wires the detail
        // button when mDetaiBtn is already set.
        XDataActiveProfileItem temp = this.GetComponent<XDataActiveProfileItem>();
        if (temp != null)
        {
            this.enabled = temp.enabled;
            this.mActiveNameLabel = temp.activeName;
            this.mRemainTimeLabel = temp.remainTime;
            this.mNewTagObj = temp.newTag;
            this.mDetaiBtn = temp.detaiBtn;
        }
        Init();
    }

    private void Init()
    {
        InitComponent();
    }

    private void InitComponent()
    {
        Transform trans = this.transform;
        if (mDetaiBtn)
        {
            // Assigns rather than adds, so any earlier click handler on the button is replaced.
            UIEventListener.Get(mDetaiBtn).onClick = OnClickDetail;
        }
        mBg = UITools.GetUIGameObject(trans, "Bg");
        // Supplies dataIndex, which ShowItemInfo uses to stripe the background.
        mDynamicItem = this.GetComponent<DynamicScrollItem>();
    }

    /// <summary>
    /// Called by the panel for each row the scroll view binds, possibly many times as rows are
    /// reused, so every visible state is reset here rather than left over from the previous data.
    /// </summary>
    public void ShowItemInfo(ActiveProfilePanel.ItemParam info)
    {
        if (mPackageMenuPanel == null)
        {
            // Looked up lazily and retried on each call while null. Jump relies on whether it is
            // null to choose how to open the package screen.
            mPackageMenuPanel = PlayerUIManager.UIManager.Instance.GetPanelWithType<PackageMenuPanel>();
        }
        //key
        mActivePage = info.type;
        type = ActiveProfilePanel.ConvertToItemType(info.type);
        //计算剩余时间
        TimeSpan remainTimeSpan = ActiveProfilePanel.GetRemainTime(info.endTime);
        //运营活动
        if (TSingleton<PackageSystem>.GetInstance().operatorActivityMgr.activityDic.ContainsKey(mActivePage))
        {
            OperatorActivityInfo activityInfo = TSingleton<PackageSystem>.GetInstance().operatorActivityMgr.activityDic[mActivePage];
            if (activityInfo.tag == 3) //主角荣耀活动需要转换时间类型
            {
                // For tag 3 the end comes from the user's employerTime in seconds, not from the
                // row's endTime.
                remainTimeSpan = ServerTime.GetServerTimeFromSeconds(TSingleton<UserData>.GetInstance().employerTime) - ServerTime.CurServerTime;
            }
            else
            {
                remainTimeSpan = ActiveProfilePanel.GetRemainTime(info.endTime);
            }
        }
        
        mIsNew = false;
        if (mRemainTimeLabel)
        {
            string time = string.Empty;
            // GetRemainTime returns TimeSpan.MaxValue for an unset end time, so this branch shows
            // a fixed string instead of a countdown.
            if (remainTimeSpan >= TimeSpan.MaxValue)
            {
                time = UIHelper.getString(843);
            }
            else
            {
                // Example: 2 days 3 hours 10 minutes gives "2" plus the day string, sets mIsNew,
                // then rounds the hours up to "4" plus the hour string. Exactly 5 days gives only
                // the day part.
                int days = remainTimeSpan.Days;
                if (days > 0)
                {
                    time += days + UIStringHelper.GetUIStringInfo(282);
                    mIsNew = days < NEW_ACTIVE_LIMIT_DAYS;
                }
                int hours = remainTimeSpan.Hours;
                // With 0 days and 40 minutes left, hours goes from 0 to 1, so the label still
                // shows one hour rather than staying empty.
                if (remainTimeSpan.Minutes > 0 || remainTimeSpan.Seconds > 0) //小于1小时也展示为1小时
                {
                    ++hours;
                }
                if (hours > 0)
                {
                    time += hours + UIStringHelper.GetUIStringInfo(283);
                }
            }
            mRemainTimeLabel.text = time;
        }
        if (mNewTagObj)
        {
            mNewTagObj.SetActive(mIsNew);
        }

        if (mActiveNameLabel)
        {
            //兼容策划那边在表格内填写\n进行换行操作
            mActiveNameLabel.text = UIStringHelper.GetLanguageString(info.name.Replace("\\n", "\n"));
            mActiveNameLabel.color = mIsNew ? mNewClr : mCommonClr;
        }

        //背景
        if (mDynamicItem != null)
        {
            // Even rows show the background and odd rows hide it, so row 0 is shaded, row 1 is
            // not, and so on.
            NGUITools.SetActive(mBg, mDynamicItem.dataIndex % 2 == 0);
        }
    }

    /// <summary>
    /// Jump runs before the panel is hidden, so the target screen is requested while the list is
    /// still up. ImmediateHide skips the panel's animated hide coroutine.
    /// </summary>
    void OnClickDetail(GameObject go)
    {
        if (mListPanel == null)
        {
            mListPanel = NGUITools.FindInParents<ActiveProfilePanel>(transform);
        }
        Jump();
        if (mListPanel != null)
        {
            mListPanel.ImmediateHide();
        }
    }

	//点击活动详细按钮跳转到相应界面
    private void Jump()
    {
        // Store and gem rows go to fixed pages. Every other type is treated as a package page
        // number.
        if (this.type == ActiveProfilePanel.ItemType.StorePackage)
        {
            //直接打开商店的礼包界面
            TSingleton<UIJumpStateManager>.GetInstance().storeInitPanel = UIMenuData.StoreItemType.JinBi;
            TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.Store);
        }
        else if (this.type == ActiveProfilePanel.ItemType.GemPolish)
        {
            TSingleton<UIJumpStateManager>.GetInstance().gemInitPanel = GemPage.Polish;
            TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.Gem);
        }
        else
        {
            // The jump target is stored before the state change or Show call, so the package
            // screen can read it when it opens.
            TSingleton<UIJumpStateManager>.GetInstance().packageInitPanelState = (PackageType)mActivePage;
            // If the package menu is already showing, it is shown again with the new page. If it
            // was never found, the game switches state. If it exists but is hidden, it is fetched
            // through the UI manager and shown.
            if (mPackageMenuPanel != null && mPackageMenuPanel.IsShow)
            {
                mPackageMenuPanel.Show();
            }
            else if (mPackageMenuPanel == null)
            {
                TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.Package);
            }
            else
            {
                PlayerUIManager.UIManager.Instance.GetPanel<PackageMenuPanel>(UIPrefabManager.UIDefine["PackageMenuPanel"], true).Show();
            }
        }
    }
}
