/*
 * Drives one entry in a list of recorded matches: it fills the entry's labels, flags and hero
 * icons from a CRecordInfo and shows exactly one action button chosen from the record's cost,
 * finish state and download progress. Awake copies widget references from an XDataVideoItem on the
 * same object, and one of the Init overloads must run next, because clicks, Update and most
 * helpers read m_videoInfo. Button clicks turn into play, download or buy requests on the
 * OBRecordSystem singleton, and the results come back as message panels, through the record's
 * change event or through the singleton's buy-result callback. m_currentButtonType is the state
 * that connects the click handler, the per-frame progress poll and retButton, which turns that
 * state into the one visible button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.CharactorData;
using selneRo.Project.Assets.Scripts.OB;
using selneRo.Project.UIScript;
using evvaRa.Charactor.ConcreteCharactor.DynamicCharactor;
using cybeZo;
using selneRo.GameLogic.UILogic;

/// <summary>
/// The index of each GameObject in m_ButtonList equals the VideoButtonStatuesType value it stands
/// for, so a button's position in the list is both how it is shown and how its click is read back.
/// </summary>
public class VideoItem : DynamicToolItem
{
    #region ui

    private const int CORPSICON_SERVERID = 9999;
    public UILabel lab_VideoTime;
    public GameObject obj_RecommendFlag;
    public List<GameObject> m_ButtonList;
    public List<GameObject> m_VideoRankTypeFlag;

    public GameObject m_Mask;//遮罩  在观看过视频后显示，点击按钮不进行操作
    public GameObject m_TimeIcon;
    public List<GameObject> m_HeroItem;
    public List<VideoHeroIcon> m_VideoHeroIconList;
    public UIGrid m_VideoRankTypeRoot;
    public List<UILabel> m_VideoRankTypeValue;
    public UITexture tex_MtachTypeFlag;
    public GameObject obj_CommonVideoFlag;//普通
    public GameObject obj_MatchVideoFlag;//战队
    public GameObject obj_LoadingFlag;//预加载中
    public UILabel m_RightTeamName;
    public UILabel m_LeftItemName;
    public UILabel m_SerachRightPlayerTip;
    public UILabel m_SearchLeftPlayerTip;
    public UILabel m_VideoPrice;
    public UILabel m_LoadPregress;
    public UISprite m_LoadPregressIcon;
    #endregion

    /// <summary>
    /// Assigned only by the Init overload that takes a delete callback, and cleared in
    /// removeListener.
    /// </summary>
    Action<VideoItem> m_deleteAction;
    /// <summary>
    /// Called with true when the PlayVideo button is used and with false when playback is ended
    /// from the Playing button.
    /// </summary>
    Action<VideoItem, bool> m_playVideo;

    /// <summary>
    /// The state shared by clicks, Update and retButton; DownLoadingProgress has no button of its
    /// own and reuses the DownLoadProgress button.
    /// </summary>
    VideoButtonStatuesType m_currentButtonType;
    public CRecordInfo m_videoInfo;
    /// <summary>
    /// Returns -1 until a record is assigned, otherwise the record's m_idx, which is the key passed
    /// to every OBRecordSystem request.
    /// </summary>
    public int Index
    {
        get
        {
            if (m_videoInfo == null)
            {
                return -1;
            }
            return m_videoInfo.m_idx;
        }
    }

    /// <summary>
    /// Recomputed from the combat mode on every read, so it needs m_videoInfo to be set.
    /// </summary>
    public MapType MapType
    {
        get
        {
            return getMapTypeByCombatMode(m_videoInfo.m_cCombatMode);
        }
    }

    /// <summary>
    /// Maps the combat mode to a map category, for example mode 24 gives ProThreeVsThree and 52
    /// gives NEST; any mode not listed, such as 7, falls through to ThreeVsThree.
    /// </summary>
    MapType getMapTypeByCombatMode(int mode)
    {
        if (mode == 8 || mode == 9 || mode == 5 || mode == 6 || 
            mode == 23
            )
        {
            return MapType.ThreeVsThree;
        }
        else if (mode == 11 || mode == 12 || 
            mode == 24
            )
        {
            return MapType.ProThreeVsThree;
        }
        else if (mode == 15 || mode == 16 || mode == 19 ||
            mode == 25 
            )
        {
            return MapType.FiveVsFive;
        }
        else if (mode == 17 || mode == 18 || mode == 20 ||
            mode == 26
            )
        {
            return MapType.ProFiveVsFive;

        }
        else if (mode == 50)
        {
            return MapType.WCA;
        }
        else if (mode == 51)
        {
            return MapType.FPL;
        }
        else if (mode == 52)
        {
            return MapType.NEST;
        }
        else if (mode == 53)
        {
            return MapType.GOLD;
        }
        else
        {
            return MapType.ThreeVsThree;
        }
       
    }

    /// <summary>
    /// While true, every button click is ignored; only ChanageAph sets it, together with showing
    /// the mask.
    /// </summary>
    bool unlock = false;
    
    /// <summary>
    /// Ensures that reusing this item for another record through a second Init does not register
    /// the listeners twice.
    /// </summary>
    bool isInit = false;

    /// <summary>
    /// Built lazily only when the field is null, with one VideoHeroIcon per hero item in the same
    /// order, so icon i always belongs to m_HeroItem[i].
    /// </summary>
    List<VideoHeroIcon> VideoHeroIconList
    {
        get
        {
            if (m_VideoHeroIconList == null)
            {
                m_VideoHeroIconList = new List<VideoHeroIcon>();
                foreach (GameObject go in m_HeroItem)
                {
                    m_VideoHeroIconList.Add(go.GetComponent<VideoHeroIcon>());
                }
            }
            return m_VideoHeroIconList;
        }
    }
    /// <summary>
    /// Replaces the lists with empty ones, then takes every widget reference from XDataVideoItem if
    /// that component is present; the lists are then the same instances that component holds, not
    /// copies. Without the component the lists stay empty and the single fields keep their
    /// inspector values.
    /// </summary>
    void Awake()
    {
        #region ui init
        m_ButtonList = new List<GameObject>();
        m_VideoRankTypeFlag = new List<GameObject>();
        m_VideoRankTypeValue = new List<UILabel>();
        m_HeroItem = new List<GameObject>();
        XDataVideoItem data = transform.GetComponent<XDataVideoItem>();
        if (data != null)
        {
            lab_VideoTime = data.lab_VideoTime;
            obj_RecommendFlag = data.obj_RecommendFlag;
            m_ButtonList = data.m_ButtonList;
            m_HeroItem = data.m_HeroItem;
            m_VideoRankTypeFlag = data.m_VideoRankTypeFlag;
            m_VideoRankTypeRoot = data.m_VideoRankTypeRoot;
            m_VideoRankTypeValue = data.m_VideoRankTypeValue;
            tex_MtachTypeFlag = data.tex_MtachTypeFlag;
            obj_CommonVideoFlag = data.obj_CommonVideoFlag;
            obj_MatchVideoFlag = data.obj_MatchVideoFlag;
            obj_LoadingFlag = data.obj_LoadingFlag;
            m_RightTeamName = data.m_RightTeamName;
            m_LeftItemName = data.m_LeftItemName;
            m_SerachRightPlayerTip = data.m_SerachRightPlayerTip;
            m_SearchLeftPlayerTip = data.m_SearchLeftPlayerTip;
            m_VideoPrice = data.m_VideoPrice;
            m_LoadPregress = data.m_LoadPregress;
            m_LoadPregressIcon = data.m_LoadPregressIcon;
            m_Mask = data.m_Mask;
            m_TimeIcon = data.m_TimeIcon;
        }
        #endregion
    }

    /// <summary>
    /// Detaches from the record event, the buttons and the singleton callback so that a destroyed
    /// item is no longer called.
    /// </summary>
    void OnDestroy()
    {
        removeListener();
    }
    /// <summary>
    /// Polls the download every frame, but updataDownLoadProgress does work only in the
    /// DownLoadingProgress state.
    /// </summary>
    void Update()
    {
        updataDownLoadProgress();
    }
    #region listener
    /// <summary>
    /// Called once per item through isInit. The buy-result callback is assigned rather than added,
    /// so only the most recently initialized item receives buy results.
    /// </summary>
    void initListener()
    {
        foreach (GameObject go in m_ButtonList)
        {
            UIEventListener.Get(go).onClick = onClickVideoButton;
        }
        // Buy results arrive asynchronously through this callback after RequestBuyRecord is
        // confirmed in a NeedBuy dialog.
        TSingleton<OBRecordSystem>.GetInstance().m_onRecordBuyRes = new OBRecordSystem.OnRecordBuyRes(onBuyVideo);
        // When the record reports a change, OnVideoChanged recomputes and redraws the button.
        m_videoInfo.m_onRecordInfChanged += new CRecordInfo.OnRecordInfoChanged(OnVideoChanged);
    }

    /// <summary>
    /// Clears the singleton's buy callback whichever item set it, so destroying any item stops buy
    /// results for all of them.
    /// </summary>
    void removeListener()
    {
        if (m_videoInfo != null)
        {
            m_videoInfo.m_onRecordInfChanged -= new CRecordInfo.OnRecordInfoChanged(OnVideoChanged);
        }
      
        foreach (GameObject go in m_ButtonList)
        {
            if (UIEventListener.Get(go).onClick != null)
            {
                UIEventListener.Get(go).onClick -= onClickVideoButton;
            }
        }
        if (TSingleton<OBRecordSystem>.GetInstance().m_onRecordBuyRes != null)
        {
            TSingleton<OBRecordSystem>.GetInstance().m_onRecordBuyRes = null;

        }
        m_deleteAction = null;
    }

    /// <summary>
    /// Reads the action from the clicked button's position in m_ButtonList rather than from the
    /// current state. The Delete case uses m_deleteAction and PlayVideo uses m_playVideo, so the
    /// matching Init must have supplied them.
    /// </summary>
    void onClickVideoButton(GameObject go)
    {
        if (unlock)
        {
            return;
        }
        int index = getVideoIndexByName(go.name);
        // A name that matches no button yields index 0 and is treated as enum value 0.
        VideoButtonStatuesType operateType = (VideoButtonStatuesType)index;
        switch (operateType)
        {
            case VideoButtonStatuesType.PlayVideo:
                {
                    // The owner is notified before the request is made, so it can react, for
                    // example by masking other items, even if the request then fails.
                    m_playVideo(this, true);
                    requestPlayVideo();
                    break;
                }
            case VideoButtonStatuesType.PayMoneyPlay:
                {
                    requestPlayVideo();
                    break;
                }
            case VideoButtonStatuesType.PayMoneyDownLoad:
                {
                    requestDownLoadVideo();
                    break;
                }

            case VideoButtonStatuesType.DownLoad:
                {
                    onClickDownLoad();
                    break;
                }
            case VideoButtonStatuesType.DownLoadProgress:
                {
                    // A second click while a download is already running does nothing, which
                    // prevents duplicate download requests.
                    if (m_currentButtonType != VideoButtonStatuesType.DownLoadingProgress)
                    {
                        onClickDownLoad();

                    }
                    break;
                }
            case VideoButtonStatuesType.Delete:
                {
                    m_deleteAction(this);
                    break;
                }
            case VideoButtonStatuesType.Playing:
                {
                    // Stops the replay that is running, then tells the owner that playback ended.
                    TSingleton<OBRecordSystem>.GetInstance().End();
                    m_playVideo(this, false);
                    break;
                }

        }
    }

    /// <summary>
    /// Switches to the progress state and redraws before the request is sent, so Update starts
    /// showing the percentage straight away.
    /// </summary>
    private void onClickDownLoad()
    {
        m_currentButtonType = VideoButtonStatuesType.DownLoadingProgress;
        retButton();
        requestDownLoadVideo();
    }

    /// <summary>
    /// A linear search by name; with duplicate names the first match wins, and no match gives 0.
    /// </summary>
    int getVideoIndexByName(string name)
    {
        int index = 0;
        foreach (GameObject go in m_ButtonList)
        {
            if (go.name == name)
            {
                return index;

            }
            index++;
        }
        return 0;
    }

    /// <summary>
    /// Does nothing while the user is matching into a game. Each failure result shows its own
    /// message, and NeedBuy opens a confirm dialog whose OK sends the buy request; the buy result
    /// is handled in onBuyVideo.
    /// </summary>
    void requestPlayVideo()
    {
        if (TSingleton<UserData>.GetInstance().IsMatchingGame)
        {
            return;
        }
        OBRecordSystem.ePlayerResult res = TSingleton<OBRecordSystem>.GetInstance().RequestPlayOBRecord(Index);
        switch (res)
        {
            case OBRecordSystem.ePlayerResult.Failed:
                {
                    PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(4239), MessageTipType.Default);

                    break;
                }
            case OBRecordSystem.ePlayerResult.NoExist:
                {
                    PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(4240), MessageTipType.Default);
                    break;
                }
            case OBRecordSystem.ePlayerResult.NotFinished:
                {
                    PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(4241), MessageTipType.Default);
                    break;
                }
            case OBRecordSystem.ePlayerResult.NeedBuy:
                {
                    // The price dialog text comes from a shared template filled with the tag and
                    // the record's cost.
                    string content = _GetChangeNameCostMessage(0, "#zs",m_videoInfo.m_iCost);
                    PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true).ShowSpecialMessage(content, delegate()
                    {
                        TSingleton<OBRecordSystem>.GetInstance().RequestBuyRecord(Index);

                    }, null);
                    break;
                }

            case OBRecordSystem.ePlayerResult.Sucessed:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// Puts the item into the Playing state: the Playing button is shown, the loading flag replaces
    /// both type flags, and the time icon is hidden.
    /// </summary>
    public void LoadingVideo()
    {
        m_currentButtonType = VideoButtonStatuesType.Playing;
        obj_LoadingFlag.SetActive(true);
        obj_MatchVideoFlag.SetActive(false);
        obj_CommonVideoFlag.SetActive(false);
        m_TimeIcon.SetActive(false);
        retButton();
    }

    /// <summary>
    /// Reverses LoadingVideo. setMatchFlag(false) works the flags out again from the map type, so a
    /// league override from Init is not restored.
    /// </summary>
    public void ConsolePlayVideo()
    {
        m_currentButtonType = VideoButtonStatuesType.PlayVideo;
        obj_LoadingFlag.SetActive(false);
        setMatchFlag(false);
        m_TimeIcon.SetActive(true);
        retButton();
    }

    /// <summary>
    /// With true, shows the mask and blocks all clicks on this item; with false, undoes both.
    /// </summary>
    public void ChanageAph(bool isPlay)
    {
        if (isPlay)
        {
            this.m_Mask.SetActive(true);
            unlock = true;
        }
        else
        {
            this.m_Mask.SetActive(false);
            unlock = false;
        }
    }

    /// <summary>
    /// Asks OBRecordSystem to fetch the record and reports failures the same way requestPlayVideo
    /// does, including the buy dialog for NeedBuy.
    /// </summary>
    void requestDownLoadVideo()
    {
        OBRecordSystem.ePlayerResult res = TSingleton<OBRecordSystem>.GetInstance().RequestOBRecord(Index);
        switch (res)
        {
            case OBRecordSystem.ePlayerResult.Failed:
                {
                    PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(4239), MessageTipType.Default);

                    return;
                }
            case OBRecordSystem.ePlayerResult.NoExist:
                {
                    PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(4240), MessageTipType.Default);
                    break;
                }
            case OBRecordSystem.ePlayerResult.NotFinished:
                {
                    PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(4241), MessageTipType.Default);
                    break;
                }
            case OBRecordSystem.ePlayerResult.NeedBuy:
                {
                    string content = _GetChangeNameCostMessage(0, "#zs", m_videoInfo.m_iCost);
                    PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true).ShowSpecialMessage(content, delegate()
                    {
                        TSingleton<OBRecordSystem>.GetInstance().RequestBuyRecord(Index);

                    }, null);
                    break;
                }
            case OBRecordSystem.ePlayerResult.Sucessed:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// Runs on the record's change event and brings the visible button back in line with the
    /// record's current cost, finish and progress values.
    /// </summary>
    void OnVideoChanged()
    {
        m_currentButtonType = getVideoOperateStatuesType();
        retButton();
    }


    /// <summary>
    /// Only failures are reported to the user; on success nothing is done here.
    /// </summary>
    void onBuyVideo(string strrecfile, eRecordBuyRes res)
    {
        switch (res)
        {
            case eRecordBuyRes.Succeed:
                break;
            case eRecordBuyRes.Failed:
                {
                    PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(4242), MessageTipType.Default);
                    break;

                }
            case eRecordBuyRes.NoEnoughMoney:
                {
                    PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(4243), MessageTipType.Default);
                    break;
                }
            case eRecordBuyRes.AlreadyBuy:
                {
                    PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(4244), MessageTipType.Default);
                    break;
                }
        }
    }

    /// <summary>
    /// The template's first placeholder gets specialTag and its second gets cost, through
    /// positional String.Format.
    /// </summary>
    string _GetChangeNameCostMessage(int changeTime, string specialTag, int cost)
    {
        string ret = UIStringHelper.GetUIStringInfo(4265);
        return String.Format(ret, specialTag, cost);
    }
    #endregion

    #region 
    /// <summary>
    /// The general-purpose setup, which also clears any mask left from earlier use of this item.
    /// Calls that draw the button run after m_videoInfo is assigned because they read it.
    /// </summary>
    public void Init(CRecordInfo info, Action<VideoItem, bool> playVideo)
    {
        m_playVideo = playVideo;
        ChanageAph(false);
        m_videoInfo = info;
        if (!isInit)
        {
            initListener();
            isInit = true;
        }
        m_currentButtonType = getVideoOperateStatuesType();
        retButton();
        setTime();
        setLeftUI();
        setRecommendFlag(info.m_cRecommendFlag == 1 ? true : false);
        setMatchFlag();
        setHeroIcon();
    }

    /// <summary>
    /// Forces the common-video flag when isLeague is true and hides the tournament-step flag
    /// through setLeftUI(true). This overload does not call ChanageAph, so mask and click blocking
    /// stay as they were.
    /// </summary>
    public void Init(CRecordInfo info, Action<VideoItem, bool> playVideo, bool isLeague)
    {
        m_playVideo = playVideo;
        m_videoInfo = info;
        if (!isInit)
        {
            initListener();
            isInit = true;
        }
        m_currentButtonType = getVideoOperateStatuesType();
        retButton();
        setTime();
        setLeftUI(true);
        setRecommendFlag(info.m_cRecommendFlag == 1 ? true : false);
        setMatchFlag(isLeague);
        setHeroIcon();


    }



    /// <summary>
    /// With isDelete true, the item opens showing the Delete button instead of the button worked
    /// out from the record's state.
    /// </summary>
    public void Init(CRecordInfo info, Action<VideoItem> deleteAction, Action<VideoItem, bool> playVideo, bool isDelete)
    {
        ChanageAph(false);
        m_playVideo = playVideo;
        m_deleteAction = deleteAction;
        m_videoInfo = info;
        if (!isInit)
        {
            initListener();
            isInit = true;
        }
        if (isDelete)
        {
            m_currentButtonType = VideoButtonStatuesType.Delete;
        }
        else
        {
            m_currentButtonType = getVideoOperateStatuesType();
        }

        retButton();
        setTime();
        setLeftUI();
        setRecommendFlag(info.m_cRecommendFlag == 1 ? true : false);
        setMatchFlag();
        setHeroIcon();
    }

    /// <summary>
    /// Used for search results: the hero icon of the player named playerName, or of the hero
    /// heroId, is highlighted by setHeroIcon.
    /// </summary>
    public void Init(CRecordInfo info, string PlayerName, int HeroId, Action<VideoItem, bool> playVideo)
    {
        m_playVideo = playVideo;
        m_videoInfo = info;
        ChanageAph(false);

        if (!isInit)
        {
            initListener();
            isInit = true;
        }
        m_currentButtonType = getVideoOperateStatuesType();
        retButton();
        setTime();
        setLeftUI();
        setRecommendFlag(info.m_cRecommendFlag == 1 ? true : false);
        setMatchFlag();
        setHeroIcon(PlayerName, HeroId);
    }


    /// <summary>
    /// Activates only the button whose list index equals the state's value, with
    /// DownLoadingProgress mapped to the DownLoadProgress button; a value outside the list's range
    /// leaves every button hidden.
    /// </summary>
    void retButton()
    {

        int index = 0;
        int currentType = 0;
        if (m_currentButtonType == VideoButtonStatuesType.DownLoadingProgress)
        {
            currentType = (int)VideoButtonStatuesType.DownLoadProgress;
        }
        else
        {
            currentType = (int)m_currentButtonType;
        }
        foreach (GameObject go in m_ButtonList)
        {
            if (index == currentType)
            {
                go.SetActive(true);
            }
            else
            {
                go.SetActive(false);
            }
            index++;
        }
    }

    /// <summary>
    /// A paid record chooses between its two pay buttons by finish state alone. A free record that
    /// is not finished plays directly; a finished one needs download progress 100 to play, shows
    /// DownLoad at 0, and shows the progress button for any value in between.
    /// </summary>
    VideoButtonStatuesType getVideoOperateStatuesType()
    {

        if (m_videoInfo.m_iCost > 0)
        {
            if (!m_videoInfo.IsFinish())
            {
                return VideoButtonStatuesType.PayMoneyPlay;
            }
            else
            {
                return VideoButtonStatuesType.PayMoneyDownLoad;
            }
        }
        if (!m_videoInfo.IsFinish())
        {
            return VideoButtonStatuesType.PlayVideo;
        }
        if (m_videoInfo.m_iDownLoadProgress == 100)
        {
            return VideoButtonStatuesType.PlayVideo;
        }

        if (m_videoInfo.m_iDownLoadProgress == 0)
        {
            return VideoButtonStatuesType.DownLoad;
        }
        else
        {
            return VideoButtonStatuesType.DownLoadProgress;
        }
    }

    /// <summary>
    /// Shows the Delete button without changing any record data; consoleDeleteStatues goes back to
    /// the button worked out from the record.
    /// </summary>
    public void enterDeleteStatues()
    {
        m_currentButtonType = VideoButtonStatuesType.Delete;
        retButton();

    }

    public void consoleDeleteStatues()
    {
        m_currentButtonType = getVideoOperateStatuesType();
        retButton();
    }

    /// <summary>
    /// Formats the elapsed seconds as hours and minutes and drops the seconds, for example 3725
    /// gives 01:02'. Finished and unfinished records use different NGUI color tags.
    /// </summary>
    void setTime()
    {
        obj_LoadingFlag.SetActive(false);
        m_TimeIcon.SetActive(true);
        DateTime now = DateTime.Now;
        int elapesTime = m_videoInfo.m_iElapseTime;
        int hour = elapesTime / 3600;
        int min = (elapesTime % 3600) / 60;
        if (m_videoInfo.IsFinish())
        {
            lab_VideoTime.text = "[ffffff]" + hour.ToString("D2") + ":" + min.ToString("D2") + "'";//设置时间
        }
        else
        {
            lab_VideoTime.text = "[fff34f]" + hour.ToString("D2") + ":" + min.ToString("D2") + "'";//设置时间

        }
    }

    /// <summary>
    /// Each frame in the progress state, for example progress 45 shows 45% with the icon filled to
    /// 0.45. At 100 the item switches to PlayVideo, so the poll stops.
    /// </summary>
    void updataDownLoadProgress()
    {
        if (m_currentButtonType == VideoButtonStatuesType.DownLoadingProgress)
        {

            m_LoadPregress.text = m_videoInfo.m_iDownLoadProgress + "%";
            m_LoadPregressIcon.fillAmount = (float)m_videoInfo.m_iDownLoadProgress / 100;
            if (m_videoInfo.m_iDownLoadProgress == 100)
            {
                m_currentButtonType = VideoButtonStatuesType.PlayVideo;
                retButton();
            }
        }
    }

    /// <summary>
    /// Passing true shows the item and false hides it, whatever the parameter name says.
    /// </summary>
    public void SetActive(bool isHide)
    {
        gameObject.SetActive(isHide);
    }


    void setRecommendFlag(bool isRecommend)
    {
        obj_RecommendFlag.SetActive(isRecommend);
    }

    /// <summary>
    /// Flag slots: 0 marks the normal 3v3 and 5v5 maps, 1 the Pro maps, 2 the four match types
    /// unless this is a hot game, and 3 or 4 the finished or unfinished state. Both lists need at
    /// least five entries.
    /// </summary>
    void setLeftUI(bool isHotGame = false)
    {
        if (MapType == MapType.GOLD ||
            MapType == MapType.FPL ||
            MapType == MapType.NEST ||
            MapType == MapType.WCA)
        {
            m_VideoRankTypeFlag[0].SetActive(false);
            m_VideoRankTypeFlag[1].SetActive(false);
            m_VideoRankTypeFlag[2].SetActive(!isHotGame);
            m_VideoRankTypeFlag[3].SetActive(m_videoInfo.IsFinish());
            m_VideoRankTypeFlag[4].SetActive(!m_videoInfo.IsFinish());
        }
        else if (MapType == MapType.ThreeVsThree || MapType == MapType.FiveVsFive)
        {
            m_VideoRankTypeFlag[0].SetActive(true);
            m_VideoRankTypeFlag[1].SetActive(false);
            m_VideoRankTypeFlag[2].SetActive(false);
            m_VideoRankTypeFlag[3].SetActive(m_videoInfo.IsFinish());
            m_VideoRankTypeFlag[4].SetActive(!m_videoInfo.IsFinish());
        }
        else if (MapType == MapType.ProFiveVsFive || MapType == MapType.ProThreeVsThree)
        {
            m_VideoRankTypeFlag[0].SetActive(false);
            m_VideoRankTypeFlag[1].SetActive(true);
            m_VideoRankTypeFlag[2].SetActive(false);
            m_VideoRankTypeFlag[3].SetActive(m_videoInfo.IsFinish());
            m_VideoRankTypeFlag[4].SetActive(!m_videoInfo.IsFinish());
        }

        // Value labels 0 and 1 both show the average score, because either rank flag can be the
        // visible one.
        m_VideoRankTypeValue[0].text= m_videoInfo.m_iAvgScore.ToString();
        if (!isHotGame)
        {
            m_VideoRankTypeValue[2].text = m_videoInfo.m_strTourmentStep;
        }
        m_VideoRankTypeValue[1].text = m_videoInfo.m_iAvgScore.ToString();
        // The fan count goes to the label under whichever of flags 3 and 4 is active.
        if (m_videoInfo.IsFinish())
        {
            m_VideoRankTypeValue[3].text = getFansString(m_videoInfo.m_iFans);
        }
        else
        {
            m_VideoRankTypeValue[4].text = getFansString(m_videoInfo.m_iFans);
        }
        // The grid is repositioned after the flags are toggled so the visible entries are laid out
        // again.
        m_VideoRankTypeRoot.Reposition();
    }


    /// <summary>
    /// Counts up to 999 are shown as they are, 1234 gives 1.2K and 25000 gives 2.5W, using one
    /// decimal place.
    /// </summary>
    string getFansString(int count)
    {

        if (count < 1000)
        {
            return count.ToString();
        }
        else if (count > 999 && count < 10000)
        {
            float thousands = count / 1000f;
            return thousands.ToString("F1") + "K";
        }
        else
        {
            return (count / 10000f).ToString("F1") + "W";

        }
    }


    /// <summary>
    /// isLeague forces the common flag. Otherwise the four match map types show the match flag and
    /// the team names, and every other map shows the common flag.
    /// </summary>
    void setMatchFlag(bool isLeague = false)
    {
        if (isLeague)
        {
            obj_MatchVideoFlag.SetActive(false);
            obj_CommonVideoFlag.SetActive(true);
        }
        else
        {
            if (MapType == MapType.GOLD ||
           MapType == MapType.FPL ||
           MapType == MapType.NEST ||
           MapType == MapType.WCA)
            {
                obj_MatchVideoFlag.SetActive(true);

                obj_CommonVideoFlag.SetActive(false);
                setMatchTeamName();
                return;
            }


            obj_MatchVideoFlag.SetActive(false);
            obj_CommonVideoFlag.SetActive(true);

        }

    }
    /// <summary>
    /// Team info 0 fills the left name and team info 1 the right name, so m_ObTeamInfo must hold
    /// two entries.
    /// </summary>
    void setMatchTeamName()
    {
        m_RightTeamName.text = m_videoInfo.m_ObTeamInfo[1].TeamName;
        m_LeftItemName.text = m_videoInfo.m_ObTeamInfo[0].TeamName;
    }

    /// <summary>
    /// Hero slots 0 to 4 show team 0 and slots 5 to 9 show team 1; at most five players per team
    /// are shown and unused slots are hidden. The player whose nSumID equals m_iMVPID gets the
    /// extra true argument.
    /// </summary>
    void setHeroIcon()
    {
        for (int i = 0; i < 5; i++)
        {
            // A null player list returns from the whole method, so a null list for team 0 also
            // leaves team 1's slots as they were.
            if (m_videoInfo.m_ObTeamInfo[0].mLstPlayerInfos == null)
            {
                return;
            }
            if (i < m_videoInfo.m_ObTeamInfo[0].mLstPlayerInfos.Count)
            {
                m_HeroItem[i].SetActive(true);
                OBPlayerInfo player = m_videoInfo.m_ObTeamInfo[0].mLstPlayerInfos[i];
                if (player.nSumID == m_videoInfo.m_iMVPID)
                {
                    VideoHeroIconList[i].Init(m_videoInfo.m_ObTeamInfo[0].mLstPlayerInfos[i].HeroID, false, null, true);
                }
                else
                {
                    VideoHeroIconList[i].Init(m_videoInfo.m_ObTeamInfo[0].mLstPlayerInfos[i].HeroID, false, null);
                }

            }
            else
            {
                m_HeroItem[i].SetActive(false);
            }
        }

        for (int i = 0; i < 5; i++)
        {
            if (m_videoInfo.m_ObTeamInfo[1].mLstPlayerInfos == null)
            {
                return;
            }
            if (i < m_videoInfo.m_ObTeamInfo[1].mLstPlayerInfos.Count)
            {
                m_HeroItem[i + 5].SetActive(true);
                OBPlayerInfo player = m_videoInfo.m_ObTeamInfo[1].mLstPlayerInfos[i];
                if(player.nSumID == m_videoInfo.m_iMVPID)
                {
                    VideoHeroIconList[i + 5].Init(m_videoInfo.m_ObTeamInfo[1].mLstPlayerInfos[i].HeroID, false, null, true);

                }
                else
                {
                    VideoHeroIconList[i + 5].Init(m_videoInfo.m_ObTeamInfo[1].mLstPlayerInfos[i].HeroID, false, null);
                }
            }
            else
            {
                m_HeroItem[i + 5].SetActive(false);
            }
        }
    }


    /// <summary>
    /// A non-empty playerName is checked first; heroId is used only when the name is empty, and 0
    /// means no hero is highlighted.
    /// </summary>
    void setHeroIcon(string playerName, int heroId)
    {
        for (int i = 0; i < 5; i++)
        {
            if (i < m_videoInfo.m_ObTeamInfo[0].mLstPlayerInfos.Count)
            {
                m_HeroItem[i].SetActive(true);
                if (!string.IsNullOrEmpty(playerName))
                {
                    OBPlayerInfo player = m_videoInfo.m_ObTeamInfo[0].mLstPlayerInfos[i];
                    if (player.PlayerName == playerName)
                    {
                        VideoHeroIconList[i].Init(m_videoInfo.m_ObTeamInfo[0].mLstPlayerInfos[i].HeroID, true, null);
                        DynamicCharactorData data = TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(m_videoInfo.m_ObTeamInfo[0].mLstPlayerInfos[i].HeroID);
                        // The tip label is written only for a matching player, so with no match it
                        // keeps its previous text.
                        m_SearchLeftPlayerTip.text = playerName + " " + UIStringHelper.GetUIStringInfo(3254) + data.Name;
                    }
                    else
                    {
                        VideoHeroIconList[i].Init(m_videoInfo.m_ObTeamInfo[0].mLstPlayerInfos[i].HeroID, false, null);
                    }
                }
                else
                {
                    if (heroId != 0)
                    {
                        OBPlayerInfo player = m_videoInfo.m_ObTeamInfo[0].mLstPlayerInfos[i];
                        if (player.HeroID == heroId)
                        {
                            VideoHeroIconList[i].Init(m_videoInfo.m_ObTeamInfo[0].mLstPlayerInfos[i].HeroID, true, null);
                        }
                        else
                        {
                            VideoHeroIconList[i].Init(m_videoInfo.m_ObTeamInfo[0].mLstPlayerInfos[i].HeroID, false, null);
                        }
                    }
                    else
                    {
                        VideoHeroIconList[i].Init(m_videoInfo.m_ObTeamInfo[0].mLstPlayerInfos[i].HeroID, false, null);
                    }
                }

            }
            else
            {
                m_HeroItem[i].SetActive(false);
            }
        }

        for (int i = 0; i < 5; i++)
        {
            if (i < m_videoInfo.m_ObTeamInfo[1].mLstPlayerInfos.Count)
            {
                m_HeroItem[i + 5].SetActive(true);
                if (!string.IsNullOrEmpty(playerName))
                {
                    OBPlayerInfo player = m_videoInfo.m_ObTeamInfo[1].mLstPlayerInfos[i];
                    if (player.PlayerName == playerName)
                    {
                        VideoHeroIconList[i + 5].Init(m_videoInfo.m_ObTeamInfo[1].mLstPlayerInfos[i].HeroID, true, null);
                        DynamicCharactorData data = TSingleton<DynamicCharactorDataMgr>.GetInstance().GetData(m_videoInfo.m_ObTeamInfo[1].mLstPlayerInfos[i].HeroID);
                        // The right-side tip works the same way as the left one, using team 1's
                        // player and hero name.
                        m_SerachRightPlayerTip.text = playerName + " " + UIStringHelper.GetUIStringInfo(3254) + data.Name;
                    }
                    else
                    {
                        VideoHeroIconList[i + 5].Init(m_videoInfo.m_ObTeamInfo[1].mLstPlayerInfos[i].HeroID, false, null);
                    }
                }
                else
                {
                    if (heroId != 0)
                    {
                        OBPlayerInfo player = m_videoInfo.m_ObTeamInfo[1].mLstPlayerInfos[i];
                        if (player.HeroID == heroId)
                        {
                            VideoHeroIconList[i + 5].Init(m_videoInfo.m_ObTeamInfo[1].mLstPlayerInfos[i].HeroID, true, null);
                        }
                        else
                        {
                            VideoHeroIconList[i + 5].Init(m_videoInfo.m_ObTeamInfo[1].mLstPlayerInfos[i].HeroID, false, null);
                        }
                    }
                    else
                    {
                        VideoHeroIconList[i + 5].Init(m_videoInfo.m_ObTeamInfo[1].mLstPlayerInfos[i].HeroID, false, null);

                    }
                }

            }
            else
            {
                m_HeroItem[i + 5].SetActive(false);
            }
        }
    }
    #endregion
}
