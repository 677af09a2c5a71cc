/*
 * Drives the 3v3 entry of the battle-mode menu, with the same lock and start flow as the 1v1 and
 * 2v2 entries plus newcomer teaching hooks. Awake copies map mode and player number from an
 * XDataPVPThreeMode component, registers the teaching listeners and computes the lock state;
 * OnDestroy removes the listeners before the base cleanup. During teaching, getButton moves this
 * entry under an object supplied by the teaching event and records its original parent in the
 * teach panel. clickButton moves the button back, clears the panel's targets and runs the normal
 * click path. A click that passes the match, panel and lock checks writes the settings into the
 * combat data singleton and raises the start-PVP event.
 */
using UnityEngine;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.GameLogic.UILogic;
using static selneRo.GameLogic.UILogic.UILogicEventDefine;
using selneRo.Project.UIScript;
using selneRo.GameLogic.UILogic.GameHallLogic;

public class PVPThreeMode : BaseBattleMode
{
    private CombatMapMode mMapMode;
    private CombatPlayerNumberMode mPlayerNum;
    private ModePanel mModePanel;
    private int mNeedBattleTime;
    private static bool mIsOpen_3v3;

    protected override void Awake()
    {
        base.Awake();

        XDataPVPThreeMode dataMode = GetComponent<XDataPVPThreeMode>();
        if ( dataMode != null )
        {
            this.enabled = dataMode.enabled;
            this.mMapMode = dataMode.mapMode;
            this.mPlayerNum = dataMode.playerNum;
        }
        addNewTeachEvent();
        Init();
    }
    /// <summary>
    /// Pairs with addNewTeachEvent in Awake; the handlers are bound to this instance, so they are
    /// removed before the base cleanup runs.
    /// </summary>
    protected override void OnDestroy()
    {
        removeNewTeachEvent();
        base.OnDestroy();
    }
    /// <summary>
    /// Registered only while teaching is not finished; one event moves this entry into the teaching
    /// overlay and the other simulates its click.
    /// </summary>
    private void addNewTeachEvent() { 
         if ( !TSingleton<NewComerSystem>.GetInstance().TeachIsEnd )
         {
           TSingleton<NewComerSystem>.GetInstance().AddEventListener(NewComerSystem.NewComerTeachEventType.teachPVPThreeModeButton, getButton);
           TSingleton<NewComerSystem>.GetInstance().AddEventListener(NewComerSystem.NewComerTeachEventType.teachPVPThreeModeClick, clickButton);
         }
    }
    private void removeNewTeachEvent()
    {
        if ( !TSingleton<NewComerSystem>.GetInstance().TeachIsEnd)
        {
            TSingleton<NewComerSystem>.GetInstance().RemoveEventListener(NewComerSystem.NewComerTeachEventType.teachPVPThreeModeButton, getButton);
            TSingleton<NewComerSystem>.GetInstance().RemoveEventListener(NewComerSystem.NewComerTeachEventType.teachPVPThreeModeClick, clickButton);
        }
    }
    private void clickButton(object obj)
    {
        NewComerTeachPanel tempPanel = PlayerUIManager.UIManager.Instance.GetPanelWithType<NewComerTeachPanel>();
        // obj is cast to GameObject, so any other payload throws here; the button goes back under
        // the parent that getButton saved in the panel.
        GameObject btn = (GameObject)obj;
        btn.transform.parent = tempPanel.TargetButtonSourceParent;
        // Deactivating and then reactivating runs OnDisable and OnEnable on its components again
        // after the reparent.
        btn.SetActive(false);
        btn.SetActive(true);
        tempPanel.TargetButton = null;
        tempPanel.TargetButtonSourceParent = null;
        // The step is marked finished after OnClick, even if a check inside OnClick returned
        // early.
        OnClick();
        TSingleton<NewComerSystem>.GetInstance().CurStepIsFinsh = true;
    }
    private void getButton(object obj)
    {
        NewComerTeachPanel tempPanel = PlayerUIManager.UIManager.Instance.GetPanelWithType<NewComerTeachPanel>();
        // The original parent is stored in the panel before reparenting so that clickButton can
        // put the entry back; obj must be a GameObject.
        tempPanel.TargetButtonSourceParent = this.transform.parent;
        this.transform.parent = ((GameObject)obj).transform;
        tempPanel.TargetButton = this.gameObject; 
    }

    #region 初始化
    // 初始化
    private void Init()
    {
        InitComponent();
        ShowState();
    }
    private void InitComponent()
    {
        if (mModePanel == null)
        {
            mModePanel = GetModePanel();
        }
    }
    #endregion

    #region 按钮事件
    // 开始按钮
    private void OnClick()
    {
        // Same order as the other PVP entries: matching state, panel click permission, then the
        // unlock count; each failed check returns without setting the mode.
        if (TSingleton<UserData>.GetInstance().IsMatchingGame)
        {
            return;
        }

        if (mModePanel != null && false == mModePanel.IsCanClickMode())
        {
            return;
        }

        if (mNeedBattleTime > 0)
        {
            string info = UIStringHelper.GetUIStringInfo(1170);
            info = string.Format(info, mNeedBattleTime);
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"]).ShowMessage(info, MessageTipType.Long);
            return;
        }
        SetMode();
    }
    #endregion


    #region 方法
    // 设置模式
    private void SetMode()
    {
        // Hides the teaching panel, writes this entry's modes into the combat singleton and clears
        // the 2v2 group flag, all before the start event is raised.
        PlayerUIManager.UIManager.Instance.GetPanel<ButtonTeachPanel>(UIPrefabManager.UIDefine["ButtonTeachPanelPrefab"], true).Hide();

        TSingleton<CombatDataRemoteManager>.GetInstance().MapMode = mMapMode;
        TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode = teamMode;
        TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode = mPlayerNum;
        TSingleton<GroupInviteDataMgr>.GetInstance().IsStartGroup2v2 = false;

        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(EUILogicEvent.OnSchedulePreview_StartPVP, null);
    }
    // 显示状态
    private void ShowState()
    {
        // A positive count greys the background, shows the lock and makes OnClick show the count
        // instead of starting.
        mNeedBattleTime = GetRelieveNeedBattleTime(mMapMode, teamMode, TSingleton<UserData>.GetInstance().charBattleTimes);
        if (backgroundTex != null)
        {
            backgroundTex.Gray = mNeedBattleTime > 0;
        }
        if (lockObject != null)
        {
            NGUITools.SetActive(lockObject, mNeedBattleTime > 0);
        }
    }
    #endregion

    //加载背景图
    private void DynamicLoad3V3Background()
    {
        // Nothing is loaded without a background texture. In bundle or light-update builds the
        // texture is assigned inside the LoadCacheAb callback, and only when the bundle is
        // non-null; the return stops the direct load below from also running.
        if (backgroundTex != null)
        {
            string resourcePath = string.Format("UpdateUITexture/ModePanel/img_3v3");
            if (FS.IS_AB || FS.IS_LitUpdate)
            {
                string abPath = "UpdateUITexture/ModePanel";
                AbMgr.AbResMgr.Instance().LoadCacheAb(abPath, (ab) =>
                {
                    if (ab != null)
                    {
                        Texture2D tex = (Texture2D)FS.LoadFromAssetBundle(ab, resourcePath);
                        backgroundTex.mainTexture = tex;
                    }
                }
                    );
                return;
            }

            Texture2D tex2 = (Texture2D)FS.LoadFromAssetBundle(null, resourcePath);
            backgroundTex.mainTexture = tex2;
        }
    }
}
