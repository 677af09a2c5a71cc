/*
 * Hosts the league main screen. Its menu buttons switch between four sub-panels: games, gems,
 * talent and player selection. Sub-panels are loaded from prefabs on first use, placed under a
 * panel root and cached by their class name. Later requests reuse that cached instance. OnEnter
 * and OnExit map a state number to the sub-panel to show or hide. The first Show waits one frame
 * to collect the menu highlight components, then opens the panel type stored in
 * UIJumpStateManager. The panel also listens for changes to the local corps' member list and
 * forwards them to the player-selection panel while that panel is visible.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PlayerUIManager;
using selneRo;
using selneRo.DataManager.League;
using selneRo.GameLogic.Others.CorpsSystem;
using selneRo.GameLogic.Others.LeagueSystem;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.Project.UIScript
{
/// <summary>
/// 联赛系统主界面
/// </summary>
public class LeaguePanel : BaseMenuPanel
{
	public int currentMatchID { get { return LeagueSystem.GetInstance().matchMgr.currentMatchID; } }
	
    public LeagueUIDefine.LeaguePanelType currentPanelState { get; private set; }

    /// <summary>
    /// Sub-panels created by GetLeaguePanel, keyed by the runtime class name of the component found
    /// on the new instance.
    /// </summary>
    private Dictionary<string, NGUIBasePanel> mLeaguePanelDic = new Dictionary<string, NGUIBasePanel>();
    /// <summary>
    /// Panels created by GetMonoPanel, keyed by prefab path instead of type.
    /// </summary>
    private Dictionary<string, MonoBehaviour> mPanelDic = new Dictionary<string, MonoBehaviour>();
    //子物体
    private GameObject[] mMenuObjs;
    private GameObject mPanelRoot;
    private UIItemHighLight[] mMenus;
    bool mIsInitFinished = false;
    /// <summary>
    /// After wiring the menu and the member-list listener, a player in a corps (id above 0) asks
    /// for that corps' base info and member list.
    /// </summary>
    protected override void Initialize()
    {
        base.Initialize();
        InitXData();
        InitComponent();
        InitListener();
        if (CorpsSystem.GetInstance().myCorpsID > 0)
        {
            CorpsSystem.GetInstance().RequestCorpsBaseInfo(CorpsSystem.GetInstance().myCorpsID);
            CorpsSystem.GetInstance().RequestCorpsMemberList(CorpsSystem.GetInstance().myCorpsID);
        }
    }

    private void InitXData()
    {
        XDataLeaguePanel dataSource = this.GetComponent<XDataLeaguePanel>();
        if (dataSource != null)
        { 
            mPanelRoot = dataSource.mPanelRoot;
            mMenuObjs = dataSource.menuItems;
        }
    }

    void InitComponent()
    {
        if (mMenuObjs != null)
        {
            // Each button is handled by OnClickMenu, which reads the button's index from its
            // GameObject name.
            for (int i = 0; i < mMenuObjs.Length; i++)
            {
                if (mMenuObjs[i])
                {
                    UIEventListener.Get(mMenuObjs[i]).onClick = OnClickMenu;
                }
            }
        }
    }

    IEnumerator DelayInit()
    {
        yield return new WaitForEndOfFrame();
        // Highlights are collected one frame after the first Show; until then mMenus is null.
        mMenus = UITools.GetComponentsOfGameObjects<UIItemHighLight>(mMenuObjs);
        mIsInitFinished = true;
        ShowDefaultPanel();
    }
    protected override void OnDestroy()
    {
        RemoveListener();
        base.OnDestroy();
    }

    public override void Show()
    {
        base.Show();
        InitShow();
    }

    /// <summary>
    /// Opens the requested panel, then sets the request back to Games, so a later open shows Games
    /// unless something sets another type first.
    /// </summary>
    private void ShowDefaultPanel()
    {
        LeagueUIDefine.LeaguePanelType defaultType = UIJumpStateManager.GetInstance().leagueInitPanel;
        ChangeState(defaultType);
        // Highlight index is the panel type minus one, as in the two ChangeState methods below.
        SetItemHightLight(currentMenuIndex - 1, mMenus);
        UIJumpStateManager.GetInstance().leagueInitPanel = LeagueUIDefine.LeaguePanelType.Games;
    }

    private void InitShow()
    {
        if (mIsInitFinished)
        {
            ShowDefaultPanel();
        }
        else
        {
            // Only the first Show takes this path; DelayInit sets the flag and then shows the
            // default panel.
            StartCoroutine("DelayInit");
        }
    }
    /// <summary>
    /// ResetHide runs before the base Hide, so sub-panels and the helper panels close along with
    /// this one.
    /// </summary>
    public override bool Hide()
    {
        ResetHide();
        return base.Hide();
    }

    /// <summary>
    /// 根据菜单按钮下标执行切换
    /// </summary>
    /// <param name="index"></param>
    public void ChangeStateByIndex(int index)
    {
        // Menu index i maps to panel type i + 1; for example index 3 gives SelectPlayers (4).
        ChangeState((LeagueUIDefine.LeaguePanelType)(index + 1));
        SetItemHightLight(index, mMenus);
    }
    public void ChangeStateByPanelType(LeagueUIDefine.LeaguePanelType panel)
    {
        ChangeState(panel);
        SetItemHightLight((int)panel - 1, mMenus);
    }

	void InitListener()
	{
		// Added in Initialize and removed in OnDestroy; both use the same method so the
		// registration can be matched.
		CorpsSystem.GetInstance().AddCorpsMemberListChangedListener(OnNotifyMemberListChanged);
	}
	
	void RemoveListener()
	{
		CorpsSystem.GetInstance().RemoveCorpsMemberListChangedListener(OnNotifyMemberListChanged);
	}

    void OnClickMenu(GameObject go)
    {
        int index = 0;
        // A name that does not parse leaves index at 0, which opens Games.
        int.TryParse(go.name, out index);
        ChangeStateByIndex(index);
    }

    void ResetHide()
    {
        if (UIManager.Instance.GetPanel<LeagueDescriptionPanel>(UIPrefabManager.UIDefine["LeagueDescriptionPanel"], true).IsActive)
        {
            UIManager.Instance.GetPanel<LeagueDescriptionPanel>(UIPrefabManager.UIDefine["LeagueDescriptionPanel"], true).Hide();
        }

         // Switching to None leaves no league sub-panel active.
         ChangeState(LeagueUIDefine.LeaguePanelType.None);

        LeagueSignUpPanel leagueSignUp = UIManager.Instance.GetPanelWithType<LeagueSignUpPanel>();
        if (leagueSignUp != null && leagueSignUp.IsShow)
        {
            leagueSignUp.Hide();
        }
    }

	void OnNotifyMemberListChanged(int corpsId)
	{
		// The dictionary is keyed by class name, so the lookup uses the panel's type name.
		if (CorpsSystem.GetInstance().myCorpsID == corpsId && mLeaguePanelDic.ContainsKey(typeof(LeagueSelectPlayersPanel).ToString()))
		{
            if(GetLeaguePanel<LeagueSelectPlayersPanel>(UIPrefabManager.UIDefine["LeagueSelectPlayerPrefab"]).IsShow)
            GetLeaguePanel<LeagueSelectPlayersPanel>(UIPrefabManager.UIDefine["LeagueSelectPlayerPrefab"]).OnNotifyMemberListChanged(corpsId);
		}
	}

    /// <summary>
    /// Returns an empty string when the match manager has no data for the id.
    /// </summary>
    public static string GetLeagueLogoName(int matchId)
    {
        LeagueMatchData matchData = LeagueSystem.GetInstance().matchMgr.GetMatchData(matchId);
        if (matchData != null)
        { 
            return matchData.logo;
        }
        return string.Empty;
    }
        
    protected override void OnEnter(int nextState)
    {
        base.OnEnter(nextState);
        // Types with no case here, None among them, open no sub-panel.
        switch ((LeagueUIDefine.LeaguePanelType)nextState)
        {
            case LeagueUIDefine.LeaguePanelType.Games:
                GetLeaguePanel<LeagueGamesPanel>(UIPrefabManager.UIDefine["LeagueMatchPanel"]).Show();
                break;
            case LeagueUIDefine.LeaguePanelType.Gem:
                GetLeaguePanel<GemManagePanel>(UIPrefabManager.UIDefine["ManagePrefab"]).Show(GemPanelType.League);
                break;
            case LeagueUIDefine.LeaguePanelType.Talent:
                GetLeaguePanel<LeagueTalentPanel>(UIPrefabManager.UIDefine["LeagueTalentPanel"]).Show();
                break;
            case LeagueUIDefine.LeaguePanelType.SelectPlayers:
                GetLeaguePanel<LeagueSelectPlayersPanel>(UIPrefabManager.UIDefine["LeagueSelectPlayerPrefab"]).Show(currentMatchID);
                break;
            default:
                break;
        }
    }

    protected override void OnExit(int state)
    {
        base.OnExit(state);
        switch ((LeagueUIDefine.LeaguePanelType)state)
        {
            case LeagueUIDefine.LeaguePanelType.Games:
                GetLeaguePanel<LeagueGamesPanel>(UIPrefabManager.UIDefine["LeagueMatchPanel"]).Hide();
                break;
            case LeagueUIDefine.LeaguePanelType.Gem:
                GetLeaguePanel<GemManagePanel>(UIPrefabManager.UIDefine["ManagePrefab"]).Hide();
                break;
            case LeagueUIDefine.LeaguePanelType.Talent:
                GetLeaguePanel<LeagueTalentPanel>("UIPrefab/MainInterface/Talent/LeagueTalentPanel").Hide();
                break;
            case LeagueUIDefine.LeaguePanelType.SelectPlayers:
                GetLeaguePanel<LeagueSelectPlayersPanel>(UIPrefabManager.UIDefine["LeagueSelectPlayerPrefab"]).Hide();
                break;
            default:
                break;
        }
    }

    public T GetLeaguePanel<T>(string panel) where T : NGUIBasePanel
    {
        // A hit needs the cached key to equal typeof(T)'s name, which holds only when the prefab's
        // NGUIBasePanel component is exactly of type T.
        if (mLeaguePanelDic.ContainsKey(typeof(T).ToString()))
        {
            return mLeaguePanelDic[typeof(T).ToString()] as T;
        }
        if (mPanelRoot)
        {
            GameObject panelPrefab = cybeZo.FS.LoadUI(panel, typeof(GameObject)) as GameObject;
            if (panelPrefab != null)
            {
                // The prefab's local position and scale are saved and set again after reparenting,
                // so the panel keeps its authored placement under the root.
                Transform panelTrans = Transform.Instantiate(panelPrefab.transform) as Transform;
                Vector3 panelTransPos = panelTrans.localPosition;
                Vector3 panelTransScale = panelTrans.localScale;
                panelTrans.parent = mPanelRoot.transform;
                panelTrans.localPosition = panelTransPos;
                panelTrans.localScale = panelTransScale;
                NGUIBasePanel basePanel = panelTrans.GetComponent<NGUIBasePanel>();
                string className = basePanel.GetType().ToString();
                // The instance is renamed after its class, the same string used as the cache key.
                panelTrans.name = className;
                mLeaguePanelDic.Add(className, basePanel);
                return basePanel as T;
            }
        }
        // Without a panel root or a loadable prefab, nothing is cached and null is returned, so
        // the next call tries again.
        return null;
    }

    protected T GetMonoPanel<T>(Transform panelRoot, string panel) where T : MonoBehaviour
    {
        if (mPanelDic.ContainsKey(panel))
        {
            return mPanelDic[panel] as T;
        }
        if (panelRoot)
        {
            GameObject panelPrefab = cybeZo.FS.LoadUI(panel, typeof(GameObject)) as GameObject;
            if (panelPrefab != null)
            {
                // NGUITools.AddChild parents the new instance under panelRoot, and the first
                // MonoBehaviour on its root object is what gets cached.
                GameObject panelObj = NGUITools.AddChild(panelRoot.gameObject, panelPrefab);
                if (panelObj != null)
                {
                    MonoBehaviour basePanel = panelObj.GetComponent<MonoBehaviour>();
                    mPanelDic.Add(panel, basePanel);
                    return basePanel as T;
                }
            }
        }
        return null;
    }
}
}
