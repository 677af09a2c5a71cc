/*
 * Switches a ranking view between a player sub-panel and a hero sub-panel. The player icon and a
 * HeroListPanel on the hero list object act as selectors. Each selection updates the highlight and
 * calls ChangePanel, which hides the current sub-panel and shows the new one. Sub-panels are
 * loaded from prefabs into mPanelRoot on first use and cached by type name. The hero list is
 * hooked up one frame after it is activated, in DelayInit, and Show only refreshes the list once
 * that has finished.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using cybeZo;
using selneRo.GameLogic.Others.Rank;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;

/// <summary>
/// 战力排行Panel
/// </summary>
public class FightRankPanel : NGUIBasePanel
{
    public enum PanelType
    {
        None = 0,
        Player = 1,
        Hero = 2,
    }
    
    //Panel路径
    public readonly string playerFightPath = UIPrefabManager.UIDefine["PlayerFightPanel"];
    public readonly string heroFightPath = UIPrefabManager.UIDefine["HeroFightPanel"];

    //Parameter
    public int currentHeroID { get; private set; }
    /// <summary>
    /// Set at the end of DelayInit; until then, Show starts DelayInit instead of refreshing the
    /// hero list.
    /// </summary>
    private bool mIsInit = false;

    //Event
    private UnityAction mOnHide;
    /// <summary>
    /// Raised at the start of Hide, before the sub-panel is closed.
    /// </summary>
    public event UnityAction onHide
    {
        add { mOnHide += value; }
        remove { mOnHide -= value; }
    }
    
    private Color mSelectClr = new Color(1, 1, 1);
    /// <summary>
    /// Frame tint used when a hero, not the player, is selected; white marks the player as
    /// selected.
    /// </summary>
    private Color mUnSelectClr = new Color(0, 104/255f, 110/255f);

    private GameObject mHeroList;
    private HeroListPanel mHeroListPanel;

    private GameObject mIconBtn;
    private UITexture mIconTex;

    private GameObject mSelectedTag;
    private UISprite mFrameSp;

    private GameObject mPanelRoot;
    /// <summary>
    /// Type of the sub-panel currently shown; it is None after Hide, so the next Show really opens
    /// the player panel again.
    /// </summary>
    private PanelType mPanelType;
    /// <summary>
    /// Keyed by the panel component's type name, which GetPanel also uses for lookup.
    /// </summary>
    private Dictionary<string, NGUIBasePanel> mPanelDic = new Dictionary<string, NGUIBasePanel>();

    protected override void Awake()
    {
        // References are copied from the XData component before base.Awake runs.
        XDataFightRankPanel xData = GetComponent<XDataFightRankPanel>();
        if (xData != null)
        {
            enabled = xData.enabled;
            mHeroList = xData.heroList;
            mIconTex = xData.icon;
            mSelectedTag = xData.selectedTag;
            mFrameSp = xData.frame;
            mPanelRoot = xData.panelRoot;
            mIconBtn = xData.iconBtn;
        }
        base.Awake();
    }

    protected override void Initialize()
    {
        base.Initialize();
        InitComponent();
        AddListener();
        // Coroutines cannot start on an inactive object, so in that case DelayInit is left to the
        // first Show.
        if (gameObject.activeSelf)
        {
            StartCoroutine("DelayInit");
        }

        if (mIconBtn)
        {
            UIEventListener.Get(mIconBtn).onClick = OnClickPlayer;
        }
    }

    protected override void OnDestroy()
    {
        RemoveListener();
        base.OnDestroy();
    }

    //初始化布局
    void InitComponent()
    {
        var frame = transform;

        var tf = UITools.GetUIGameObject(frame, "HeroBottomItem/Buttton");
        if (tf != null)
        {
            UIEventListener.Get(tf).onClick = OnClickDesc;
        }
    }

    //添加监听
    void AddListener()
    {
        TSingleton<UserData>.GetInstance().AddEventListener("USER_DATA_UPDATECHARINFO", UpdateUserInfo);
        TSingleton<UILogicManager>.GetInstance().AddEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.UI_UPDATE_SUMMONER_ICON, OnUpdateSummonerIconResult);
    }
    
    //移除监听
    void RemoveListener()
    {
        TSingleton<UserData>.GetInstance().RemoveEventListener("USER_DATA_UPDATECHARINFO", UpdateUserInfo);
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.UI_UPDATE_SUMMONER_ICON, OnUpdateSummonerIconResult);
        // This handler is only subscribed once DelayInit has found the hero list panel.
        if (mHeroListPanel != null)
        {
            mHeroListPanel.ClickHeroItem -= OnClickHero;
        }
    }

    //延时加载
    IEnumerator DelayInit()
    {
        UITools.SetActive(mHeroList, true);
        // The HeroListPanel component is read only after waiting to the end of the frame in which
        // its object was activated.
        yield return new WaitForEndOfFrame();

        if (mHeroList != null)
        {
            mHeroListPanel = mHeroList.GetComponent<HeroListPanel>();
        }
        if (mHeroListPanel != null)
        {
            mHeroListPanel.ClickHeroItem += OnClickHero;
            mHeroListPanel.InitShow();
        }

        mIsInit = true;
    }

    //显示Panel
    public override void Show()
    {
        base.Show();
        InitShow();
    }
    
    //隐藏Panel
    public override bool Hide()
    {
        if (mOnHide != null)
        {
            mOnHide();
        }
            
        // Hides the current sub-panel and resets mPanelType to None.
        ChangePanel(PanelType.None);
        return base.Hide();
    }

    //初始化数据
    void InitShow()
    {
        // Every Show refreshes the icon, so icon updates skipped while the panel was inactive are
        // not lost.
        UpdateIcon();
        SetPlayerState(true);
        ChangePanel(PanelType.Player);

        if (mIsInit)
        {
            if (mHeroListPanel != null)
            {
                mHeroListPanel.InitShow();
            }
        }
        else
        {
            StartCoroutine("DelayInit");
        }
    }

    //更新玩家信息
    void UpdateUserInfo(object sender, EventArgs param)
    {
        if (gameObject.activeSelf)
        {
            UpdateIcon();
        }
    }

    //更新召唤师头像
    void OnUpdateSummonerIconResult(object param)
    {
        if (gameObject.activeSelf)
        {
            UpdateIcon();
        }
    }

    //刷新头像
    void UpdateIcon()
    {
        UITools.SetCharIcon(mIconTex, TSingleton<UserData>.GetInstance().charHead, TSingleton<UserData>.GetInstance().serverId);
    }

    //单击玩家
    void OnClickPlayer(GameObject go)
    {
        SetPlayerState(true);
        ChangePanel(PanelType.Player);
    }
    
    //单击英雄
    void OnClickHero(int heroId)
    {
        SetPlayerState(false);
        // Stored before ChangePanel, because OnEnter passes currentHeroID to the hero panel.
        currentHeroID = heroId;
        ChangePanel(PanelType.Hero);
    }

    //单击规则描述
    void OnClickDesc(GameObject go)
    {
        PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(4266), MessageTipType.Long);
    }

    //设置玩家选中状态
    void SetPlayerState(bool bSelect)
    {
        //更改选中标记及头像边框
        UITools.SetActive(mSelectedTag, bSelect);
        if (mFrameSp)
        {
            mFrameSp.color = !bSelect ? mUnSelectClr : mSelectClr;
        }

        //玩家选中时取消选中英雄
        if (bSelect && mHeroListPanel != null)
        {
            // Choosing the player clears any hero selection; deselecting the player leaves the
            // hero list as it is.
            mHeroListPanel.CancelChooseHero();
        }
    }
    
    #region Panel切换
    void ChangePanel(PanelType type)
    {
        PanelType chgType = type;
        // A different type exits the old panel before entering the new one. The same type
        // re-enters only for Hero, so picking hero 12 and then hero 15 reopens the hero panel with
        // 15, while a second click on the player does nothing.
        if (mPanelType != chgType)
        {
            //退出当前Panel
            OnExit(mPanelType);
            //进入切换Panel
            OnEnter(chgType);
            mPanelType = chgType;
        }
        else if (mPanelType == chgType && mPanelType == PanelType.Hero)
        {
            //英雄界面刷新
            OnEnter(chgType);
        }
    }

    //进入Panel
    void OnEnter(PanelType type)
    {
        // None has no case here, so changing to None only hides the previous panel.
        switch (type)
        {
            case PanelType.Player:
                GetPanel<PlayerFightRankPanel>(mPanelRoot, playerFightPath).Show();
                break;
            case PanelType.Hero:
                
                GetPanel<HeroFightRankPanel>(mPanelRoot, heroFightPath).Show(currentHeroID);
                break;
        }
    }

    //退出Panel
    void OnExit(PanelType type)
    {
        switch (type)
        {
            case PanelType.Player:
                GetPanel<PlayerFightRankPanel>(mPanelRoot, playerFightPath).Hide();
                break;
            case PanelType.Hero:
                GetPanel<HeroFightRankPanel>(mPanelRoot, heroFightPath).Hide();
                break;
        }
    }

    //获取Panel
    T GetPanel<T>(GameObject panelRoot, string panel) where T : NGUIBasePanel
    {
        // The lookup key is typeof(T), while entries are stored under the loaded component's
        // runtime type; the two match only when the prefab's NGUIBasePanel is exactly T.
        if (mPanelDic.ContainsKey(typeof(T).ToString()))
        {
            return mPanelDic[typeof(T).ToString()] as T;
        }
        else
        {
            if (panelRoot)
            {
                GameObject obj = (GameObject)FS.LoadUI(panel, typeof(GameObject));
                if (obj != null)
                {
                    GameObject item = NGUITools.AddChild(panelRoot, obj);
                    if (item != null)
                    {
                        NGUIBasePanel srcPanel = item.GetComponent<NGUIBasePanel>();
                        string name = srcPanel.GetType().ToString();
                        item.name = name;
                        // The instance has just been renamed to the same type name.
                        mPanelDic.Add(name, srcPanel);
                        return srcPanel as T;
                    }
                }
            }
        }

        // Reached when mPanelRoot is missing or the prefab or instance cannot be created; nothing
        // is cached, so the next call tries again.
        return default(T);
    }
    #endregion
}
