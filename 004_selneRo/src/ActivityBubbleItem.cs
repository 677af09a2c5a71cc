/*
 * Shows one activity bubble with a name, a remaining-time text and a delayed intro animation. A
 * click sends the player to the gold store, the gem polish page or a package page. ShowItemInfo
 * must run first to set mActivePage and type. A negative page hides the item and makes OnClick do
 * nothing. For package pages, Jump uses mPackageMenuPanel, cached in ShowItemInfo, to choose
 * between refreshing the open panel, entering the package state and showing the panel. After the
 * jump, the enclosing ActiveProfilePanel is hidden at once.
 */
using UnityEngine;
using PlayerUIManager;
using System;
using System.Collections;
using selneRo.DataManager.UI;
using selneRo.GameLogic.Others.PackageSystem;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.GameStrategy;
using selneRo.GameLogic.Helper;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.UIScript;
using StoreItemType = selneRo.DataManager.UI.UIMenuData.StoreItemType;

public class ActivityBubbleItem : MonoBehaviour
{
    public ActiveProfilePanel.ItemType type
    {
        get;
        private set;
    }
    
    private Animation mAnimation;
    private string mAnimName = "ActiveBubbleanim";
    private UILabel mNameLb;
    private UILabel mTimeLb;
    private float mDelayPlayTime;
    private GameObject mTimeRoot;
    private PackageMenuPanel mPackageMenuPanel;
    private ActiveProfilePanel mListPanel;
    private int mActivePage = -1;
	
	void Awake()
    {
        XDataActivityBubbleItem data = GetComponent<XDataActivityBubbleItem>();
        if (data != null)
        {
            enabled = data.enabled;
            mAnimation = data.animation;
            mNameLb = data.name;
            mTimeLb = data.time;
            mDelayPlayTime = data.delayPlayTime;
        }

        if (mTimeLb != null)
        {
            Transform parent = mTimeLb.cachedTransform.parent;
            if (parent != null)
            {
                // The time label's parent is kept as the time root.
                mTimeRoot = parent.gameObject;
            }
        }
    }

    void OnEnable()
    {
        // Stopping the coroutine by name first stops repeated enables from stacking two animation
        // runs; the stop uses the same string form as the start.
        StopCoroutine("PlayAnimation");
        StartCoroutine("PlayAnimation");
    }

    IEnumerator PlayAnimation() 
    {
        if (mAnimation != null)
        {
            // With no Animation assigned, the coroutine ends at once and nothing plays.
            yield return new WaitForSeconds(mDelayPlayTime);
            mAnimation.Play(mAnimName);
        }
    }

    public void ShowItemInfo(ActiveProfilePanel.ItemParam info) 
    {
        if (mPackageMenuPanel == null)
        {
            mPackageMenuPanel = PlayerUIManager.UIManager.Instance.GetPanelWithType<PackageMenuPanel>();
        }

        mActivePage = info.type;
        type = ActiveProfilePanel.ConvertToItemType(mActivePage);
        NGUITools.SetActive(gameObject, mActivePage >= 0);
        if (mActivePage >= 0)
        {
            // The countdown is measured from the later of now and the activity's begin time.
            TimeSpan time = ActiveProfilePanel.GetRemainTime(TimeHelper.MaxDateTime(ServerTime.CurServerTime, info.beginTime), info.endTime);
            if (PackageSystem.GetInstance().operatorActivityMgr.activityDic.ContainsKey(mActivePage))
            {
                var activityInfo = PackageSystem.GetInstance().operatorActivityMgr.activityDic[mActivePage];
                // Activities tagged with the employer tag instead count down to the player's
                // employer time, which is converted from seconds into server time.
                if (activityInfo.tag == (int)TAG_TYPE.NUM_ROW_EMPLOYER_TAG)
                {
                    //受雇时间
                    time = ServerTime.GetServerTimeFromSeconds(UserData.GetInstance().employerTime) - ServerTime.CurServerTime; 
                }
            }
            
            ShowCommonInfo(info.name, time);
        }
    }
    
    /// <summary>
    /// NGUI calls this by message when the bubble's collider is clicked.
    /// </summary>
    private void OnClick() 
    {
        if (mActivePage < 0)
        {
            return;
        }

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

    private void Jump() 
    {
        if (type == ActiveProfilePanel.ItemType.StorePackage)
        {
            UIJumpStateManager.GetInstance().storeInitPanel = StoreItemType.MONEY_GOLD;
            GameStateManager.GetInstance().ChangeState(GameState.GAME_MENU_STORE);
        }
        else if (type == ActiveProfilePanel.ItemType.GemPolish)
        {
            UIJumpStateManager.GetInstance().gemInitPanel = GemPage.Polish;
            GameStateManager.GetInstance().ChangeState(GameState.GAME_MENU_GEM_ADORNMENT);
        }
        else
        {
            UIJumpStateManager.GetInstance().packageInitPanelState = (PackageType)mActivePage;
            // If the panel is already visible, it is refreshed with the new page. If it was never
            // found, the package menu state is entered. If it was found but is hidden, it is shown
            // through the UI manager.
            if (mPackageMenuPanel != null && mPackageMenuPanel.IsShow)
            {
                mPackageMenuPanel.Show();
            }
            else if (mPackageMenuPanel == null)
            {
                GameStateManager.GetInstance().ChangeState(GameState.MENU_PACKAGE);
            }
            else
            {
                PlayerUIManager.UIManager.Instance.GetPanel<PackageMenuPanel>(UIPrefabManager.UIDefine["PackageMenuPanel"], true).Show();
            }
        }
    }

    private void ShowCommonInfo(string name, TimeSpan remainTime) 
    {
        if (mTimeLb)
        {
            string timeInfo = string.Empty;
            if (remainTime >= TimeSpan.MaxValue) //永久
            {
                timeInfo = UIHelper.getString(843);
            }
            else if (remainTime <= TimeSpan.MinValue) //过期
            {
                timeInfo = UIHelper.getString(596);
            }
            else
            {
                // Hours round up whenever minutes or seconds remain. For example, 1 day 3 h 10 min
                // gives "1", string 282, "4", string 283. Exactly 2 days gives only the day part,
                // and 5 seconds gives "1" hour.
                int dayCount = remainTime.Days;
                if (dayCount > 0)
                {
                    timeInfo += dayCount + UIStringHelper.GetUIStringInfo(282);
                }
                int hCount = remainTime.Hours;
                if (remainTime.Minutes > 0 || remainTime.Seconds > 0)
                {
                    hCount += 1;
                }
                if (hCount > 0)
                {
                    timeInfo += hCount + UIStringHelper.GetUIStringInfo(283);
                }
            }
            mTimeLb.text = timeInfo;
        }
        
        if (mNameLb)
        {
            // Literal backslash-n pairs in the name become real line breaks before the language
            // lookup.
            mNameLb.text = UIStringHelper.GetLanguageString(name.Replace(@"\n", "\n"));
        }
    }
}
