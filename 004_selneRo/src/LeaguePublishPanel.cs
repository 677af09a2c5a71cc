/*
 * Drives a popup for publishing the player's corps into a league. Initialize takes label
 * references from a data component and finds the countdown and button by child path. It then
 * subscribes to corps-info and server-config callbacks and asks the server config manager for the
 * publish cost config. Show stores the league id and requests the player's corps base info; the
 * corps-info notification that follows decides whether the publish button is dimmed and a
 * countdown runs. The cost config lands in mData, which ShowPriceInfo renders and OnClickPublish
 * reads to send the publish request with its cost type.
 */
using System;
using System.Collections;
using selneRo.GameLogic.GameStrategy;
using selneRo.GameLogic.Others.Config;
using selneRo.GameLogic.Others.Config.Struct;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.GameLogic.Others.LeagueSystem;
using selneRo.GameLogic.UILogic;
using UnityEngine;

using cybeZo;
using selneRo.Project.Helper;

public class LeaguePublishPanel : NGUIBasePanel
{
    /// <summary>
    /// League id set by Show and sent with the publish request; only Show can change it.
    /// </summary>
    public int leagueID { get; private set; }

    private UILabel mContentLb;
    private UISprite mPriceIcon;
    private UILabel mPriceLb;
    private UILabel mTimeLb;
    private GameObject mBtn;
    private GameObject mTimeTag;

    /// <summary>
    /// Cost config from the server; it stays null until OnReceiveConfig gets the matching type, and
    /// while it is null no price is shown and clicking publish sends nothing.
    /// </summary>
    private PublishLeagueCorpsCostConfigData mData;


    protected override void Initialize()
    {
        base.Initialize();

        InitXData();
        InitComponent();

        AddListener();

        // The request is sent after AddListener, so the OnReceiveConfig subscription is already in
        // place when a reply comes back.
        TSingleton<ServerConfigManager>.GetInstance().RequestConfig((int)global::PacketDefine.ConfigProperName.EngineConfid_PublishLeagueCorpsCost_Type);
    }

    protected override void OnDestroy()
    {
        RemoveListener();
        base.OnDestroy();
    }

    void InitXData()
    {
        XDataLeaguePublishPanel componet
            = gameObject.GetComponent<XDataLeaguePublishPanel>();
        if (componet != null)
        {
            // Copies the panel's enabled flag and its content and price widgets from the data
            // component; if the component is absent these stay null and the null checks below skip
            // them.
            enabled = componet.enabled;

            mContentLb = componet.content;
            mPriceIcon = componet.priceIcon;
            mPriceLb = componet.price;
        }
    }

    void InitComponent()
    {
        Transform trans = transform;

        mTimeTag = UITools.GetUIGameObject(trans, "Animation/Content/Time");
        mTimeLb = UITools.GetUIComponent<UILabel>(trans, "Animation/Content/Time/Time");

        mBtn = UITools.GetUIGameObject(trans, "Animation/Content/Button");
        if (mBtn)
        {
            UIEventListener.Get(mBtn).onClick = OnClickPublish;
        }

        GameObject btnReturn = UITools.GetUIGameObject(trans, "Animation/Content/Anchor_TopRight/Button_Return");
        if (btnReturn)
        {
            UIEventListener.Get(btnReturn).onClick = OnClickReturn;
        }
    }
    void AddListener()
    {
        TSingleton<CorpsSystem>.GetInstance().AddCorpsInfoChangedListener(OnNotifyCorpsInfoChanged);

        ServerConfigManager svrCfgMgr = TSingleton<ServerConfigManager>.GetInstance();
        svrCfgMgr.onReceiveCallback += OnReceiveConfig;
    }

    void RemoveListener()
    {
        TSingleton<CorpsSystem>.GetInstance().RemoveCorpsInfoChangedListener(OnNotifyCorpsInfoChanged);

        ServerConfigManager svrCfgMgr = TSingleton<ServerConfigManager>.GetInstance();
        svrCfgMgr.onReceiveCallback -= OnReceiveConfig;
    }

    void OnReceiveConfig(int type)
    {
        if (type == (int)global::PacketDefine.ConfigProperName.EngineConfid_PublishLeagueCorpsCost_Type)
        {
            ServerConfigManager svrCfgMgr = TSingleton<ServerConfigManager>.GetInstance();
            // Unsubscribes after the first matching reply, so mData is loaded once per panel and
            // later deliveries of this type are ignored.
            svrCfgMgr.onReceiveCallback -= OnReceiveConfig;

            //发布的消费类型	货币类型
            mData = TSingleton<ServerConfigManager>.GetInstance().GetConfigData<PublishLeagueCorpsCostConfigData>(type);
            // Rendered here as well as in Show because the reply can arrive either before or after
            // Show is called.
            ShowPriceInfo();
        }
    }

    void OnNotifyCorpsInfoChanged(CorpsInfo info)
    {
        // Notifications that arrive while the panel is hidden are dropped; the next Show requests
        // the corps info again.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        if (info == null)
        {
            return;
        }

        // Remaining publish cooldown is the end time minus the current server time; for example,
        // an end time 90 s ahead gives a positive span, shows 00:01:30 and dims the button.
        TimeSpan time = ServerTime.GetServerTimeFromSeconds(info.publisheLeagueEndTime) - ServerTime.CurServerTime;
        if (time.TotalSeconds > 0)
        {
            UITools.SetActive(mTimeTag, true);
            // A running countdown is stopped first so that repeated notifications never leave two
            // coroutines writing the same label; the string overload is used on both calls so the
            // stop can find the coroutine by name.
            StopCoroutine("ShowTime");
            StartCoroutine("ShowTime", time);
            SetBtnState(false);
        }
        else
        {
            UITools.SetActive(mTimeTag, false);
            SetBtnState(true);
        }
    }

    void OnClickPublish(GameObject go)
    {
        if (mData != null)
        {
            TSingleton<LeagueSystem>.GetInstance().matchMgr.RequestPublishLeagueCorps(leagueID, (int)mData.costType);
        }

        // The popup closes on click whether or not the config has arrived.
        Hide();
    }

    void OnClickReturn(GameObject go)
    {
        Hide();
    }

    public void Show(int leagueId)
    {
        base.Show();
        leagueID = leagueId;
        //发布锦标赛战队状态  查询	
        TSingleton<CorpsSystem>.GetInstance().RequestCorpsBaseInfo(TSingleton<CorpsSystem>.GetInstance().myCorpsID);
        ShowPriceInfo();
        if (mContentLb)
        {
            mContentLb.text = UIStringHelper.GetUIStringInfo((int)UITipDataCsvManager.StringIds.PUBL_ORG_COMPETITION_MESSAGE);
        }
    }

    void ShowPriceInfo()
    {
        if (mData == null)
        {
            return;
        }
        if (mPriceIcon)
        {
            mPriceIcon.spriteName = EnumHelper.MoneyIcon(mData.costType);
        }
        if (mPriceLb)
        {
            mPriceLb.text = mData.costCount.ToString();
        }
    }

    IEnumerator ShowTime(TimeSpan time)
    {
        while (time.TotalSeconds>=0)
        {
            if (mTimeLb)
            {
                mTimeLb.text = string.Format("{0}:{1}:{2}", time.Hours.ToString("D2"), time.Minutes.ToString("D2"),
                    time.Seconds.ToString("D2"));
            }
            yield return new WaitForSeconds(1f);
            time = time - TimeSpan.FromSeconds(1);
        }
    }

    void SetBtnState(bool bEnabled)
    {
        if (mBtn != null)
        {
            UIWidget widget = mBtn.GetComponent<UIWidget>();
            if (widget == null)
            {
                widget = mBtn.AddComponent<UIWidget>();
            }
            // The disabled look is 60% alpha, and the collider is switched off too so a dimmed
            // button takes no clicks; a UIWidget is added when missing so that the alpha can be
            // set.
            widget.alpha = bEnabled ? 1 : 0.6f;
            widget.MarkAsChanged();

            BoxCollider boxCollider = mBtn.GetComponent<BoxCollider>();
            if (boxCollider)
            {
                boxCollider.enabled = bEnabled;
            }
        }
    }
}
