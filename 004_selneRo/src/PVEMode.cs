/*
 * Three battle-mode button components built on BaseBattleMode, whose teamMode, lockObject,
 * backgroundTex, GetModePanel and GetRelieveNeedBattleTime they use. PVEMode and PVPFiveMode read
 * their map mode and player number from a sibling XData component in Awake. They compute the
 * battles still needed to unlock from the character's battle count and show or hide the lock
 * visuals. A click passes the ModePanel gate, a device score check that can ask for confirmation,
 * and the unlock check, then SetMode writes map, team and player modes into
 * CombatDataRemoteManager and raises the start event. PVPFiveMode may first show a tips panel
 * controlled by a saved setting, and PVEModeMenu only switches to the PVE mode panel state when no
 * match is in progress.
 */
using UnityEngine;
using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.Others;
using selneRo.Project.UIScript;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameStates;
using cybeZo;
using selneRo;


//人机模式
public class PVEMode : BaseBattleMode
{
    private CombatMapMode mMapMode;
    private CombatPlayerNumberMode mPlayerNum;
    private ModePanel mModePanel;
    /// <summary>
    /// Shown only when the mode is unlocked, the opposite of lockObject.
    /// </summary>
    private GameObject activeButton;

    /// <summary>
    /// Set by IsActived; zero or below counts as unlocked.
    /// </summary>
    private int mNeedBattleTime;

    private static bool mIsOpen_3v3 = false;
    private static bool mIsOpen_5v5_PVE = false;

    /// <summary>
    /// base.Awake runs before XDataPVEMode is read, then Init computes the lock state once; nothing
    /// later in this class recomputes it.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        XDataPVEMode xData = this.GetComponent<XDataPVEMode>();
        if (xData != null)
        {
            this.enabled = xData.enabled;
            mMapMode = xData.mapMode;
            mPlayerNum = xData.playerNum;
            activeButton = xData.activeButton;
        }

        Init();
    }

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

    /// <summary>
    /// 点击开始5V5
    /// </summary>
    private void startPVE5V5()
    {
        // Reached both from OnClick and from the confirmation dialog's accept callback, so both
        // paths get the same lock check before SetMode.
        if (mNeedBattleTime > 0)
        {
            string strInfo = UIStringHelper.GetUIStringInfo(1170);
            strInfo = string.Format(strInfo, mNeedBattleTime);
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(strInfo, MessageTipType.Long);
            return;
        }

        SetMode();
    }

    private void OnClickEnter()
    {
        startPVE5V5();
    }

    void OnClick()
    {
        if (mModePanel != null)
        {
            if (!mModePanel.IsCanClickMode())
                return;
        }

        // The teaching hint is hidden before the device check, so it is hidden even if the click
        // stops at the confirmation dialog.
        PlayerUIManager.UIManager.Instance.GetPanel<ButtonTeachPanel>(UIPrefabManager.UIDefine["ButtonTeachPanelPrefab"], true).Hide();
        // Only PVE_5V5 asks for the device score. When that check fails, the dialog is given
        // OnClickEnter for accept, which continues to the unlock check, and a null cancel
        // callback.
        if (mMapMode == CombatMapMode.PVE_5V5 && !ThirdPtfMgr.Instance.CheckDeviceScore())
        {
            PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(4506), OnClickEnter, null, MessageTipType.Default);
            return;
        }

        startPVE5V5();
    }

    /// <summary>
    /// 显示开启/激活状态界面
    /// </summary>
    private void ShowState()
    {
        // IsActived also refreshes mNeedBattleTime, which startPVE5V5 reads later.
        bool bIsActived = IsActived();

        if (lockObject != null)
        {
            // lockObject and activeButton are always set to opposite states.
            NGUITools.SetActive(lockObject, !bIsActived);
        }
        if (activeButton != null)
        {
            NGUITools.SetActive(activeButton, bIsActived);
        }
    }

    /// <summary>
    /// 判断人机是否激活
    /// </summary>
    /// <returns></returns>
    private bool IsActived()
    {
        // Example: a result of 2 leaves the mode locked; 0 or any negative value makes it active.
        mNeedBattleTime = GetRelieveNeedBattleTime(mMapMode, teamMode, TSingleton<UserData>.GetInstance().charBattleTimes);
        return mNeedBattleTime <= 0;
    }

    /// <summary>
    /// 发送设置 PVE或PVP
    /// </summary>
    private void SetMode()
    {
        // Unlike PVPFiveMode.SetMode, this path does not reset GroupInviteDataMgr.IsStartGroup2v2.
        TSingleton<CombatDataRemoteManager>.GetInstance().MapMode = mMapMode;
        TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode = mPlayerNum;
        TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode = teamMode;

        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.UIEvent_StartPvEGame, null);
    }
}


//人机模式菜单
public class PVEModeMenu : BaseBattleMode
{
    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Ignored while a match is in progress; otherwise it changes game state first and then hides
    /// the teaching hint, without consulting any ModePanel.
    /// </summary>
    void OnClick()
    {
        if ( TSingleton<UserData>.GetInstance().IsMatchingGame )
        {
            return;
        }

        TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.State_PVEModePanel);
        PlayerUIManager.UIManager.Instance.GetPanel<ButtonTeachPanel>(UIPrefabManager.UIDefine["ButtonTeachPanelPrefab"], true).Hide();
    }
}


//5v5普通模式
public class PVPFiveMode : BaseBattleMode
{
    private CombatMapMode mMapMode;
    private CombatPlayerNumberMode mPlayerNum;
    private ModePanel mModePanel;

    /// <summary>
    /// Set only by ShowState during Awake, and read by both OnClick and Start5V5.
    /// </summary>
    private int mNeedBattleTime;
    private bool mIsActived;

    private static bool mIsOpen_5v5 = false;

    protected override void Awake()
    {
        base.Awake();
        XDataPVPFiveMode xData = this.GetComponent<XDataPVPFiveMode>();
        if (xData != null)
        {
            this.enabled = xData.enabled;
            mMapMode = xData.mapMode;
            mPlayerNum = xData.playerNum;
        }

        Init();
    }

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

    private void OnClickEnter()
    {
        Start5V5();
    }

    /// <summary>
    /// Reached from OnClick directly or through the device score confirmation, so the lock check is
    /// repeated here. EstRamOn maps use the prefs5V5EstMapTips setting and all other maps use
    /// prefs5V5MapTips. A value above zero starts at once; otherwise a panel is shown and given
    /// SetMode to run afterwards.
    /// </summary>
    private void Start5V5()
    {
        if (mNeedBattleTime > 0)
        {
            string strInfo = UIStringHelper.GetUIStringInfo(1170);
            strInfo = string.Format(strInfo, mNeedBattleTime);
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(strInfo, MessageTipType.Long);
            return;
        }

        if (mMapMode != CombatMapMode.PVP_EstRamOn)
        {
            if (TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.prefs5V5MapTips) > 0)
            {
                SetMode();
            }
            else
            {
                int nTips = 1;
                // The panel receives the setting key, the value in nTips and SetMode wrapped as a
                // UnityAction to continue the start.
                PlayerUIManager.UIManager.Instance.GetPanel<MessageOKTeachPanel>(UIPrefabManager.UIDefine[@"MessageTeachPanel"], true).ShowMessage(string.Empty, SettingDefine.prefs5V5MapTips, nTips, new UnityEngine.Events.UnityAction(SetMode), MessageTipType.Nothing);
            }
        }
        else
        {
            Debug.Log(TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.prefs5V5EstMapTips));
            if (TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.prefs5V5EstMapTips) > 0)
            {
                SetMode();
            }
            else
            {
                // PlayMethodPanel gets the EstRamOn setting key and SetMode as its continuation.
                PlayerUIManager.UIManager.Instance.GetPanel<PlayMethodPanel>(UIPrefabManager.UIDefine["PlayMethodPanel"], true).Show(SettingDefine.prefs5V5EstMapTips, SetMode);
            }
        }
    }

    /// <summary>
    /// Checks run in this order: hide the hint, refuse during a match, the panel gate, the lock,
    /// then the device score. Because the lock comes before the device check, a locked mode never
    /// shows the confirmation dialog.
    /// </summary>
    void OnClick()
    {
        PlayerUIManager.UIManager.Instance.GetPanel<ButtonTeachPanel>(UIPrefabManager.UIDefine["ButtonTeachPanelPrefab"], true).Hide();

        if (TSingleton<UserData>.GetInstance().IsMatchingGame)
        {
            return;
        }

        if (mModePanel != null)
        {
            if (!mModePanel.IsCanClickMode())
                return;
        }

        if (mNeedBattleTime > 0)
        {
            string strInfo = UIStringHelper.GetUIStringInfo(1170);
            strInfo = string.Format(strInfo, mNeedBattleTime);
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(strInfo, MessageTipType.Long);
            return;
        }

        if (!ThirdPtfMgr.Instance.CheckDeviceScore())
        {
            PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true).ShowMessage(UIStringHelper.GetUIStringInfo(4506), OnClickEnter, null, MessageTipType.Default);
            return;
        }

        Start5V5();
    }

    /// <summary>
    /// 发送设置 PVE或PVP
    /// </summary>
    private void SetMode()
    {
        // Runs on every path into SetMode, including the callbacks from both tips panels, which do
        // not go back through OnClick.
        PlayerUIManager.UIManager.Instance.GetPanel<ButtonTeachPanel>(UIPrefabManager.UIDefine["ButtonTeachPanelPrefab"], true).Hide();
        TSingleton<CombatDataRemoteManager>.GetInstance().MapMode = mMapMode;
        TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode = teamMode;
        TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode = mPlayerNum;

        // Reset before each start from this button, as the single-team PVP handlers in ModeType
        // also do.
        TSingleton<selneRo.Project.Assets.Scripts.DataManager.Friend.GroupInviteDataMgr>.GetInstance().IsStartGroup2v2 = false;

        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.UIEvent_StartPvEGame, null);
    }

    /// <summary>
    /// 显示开启/激活状态界面
    /// </summary>
    private void ShowState()
    {
        // Example: a need of 4 grays the background and shows the lock; 0 clears both.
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

    /// <summary>
    /// 动态加载背景图片
    /// </summary>
    private void DynamicLoadBackground()
    {
        if (backgroundTex != null)
        {
            string path = string.Format(@"UpdateUITexture/ModePanel/image_5v5");
            if (FS.IS_AB || FS.IS_LitUpdate)
            {
                string ab_path = "UpdateUITexture/ModePanel";
                AbMgr.AbResMgr.Instance().LoadCacheAb(ab_path, (ab) =>
                {
                    if (ab != null)
                    {
                        Texture2D image = (Texture2D)FS.LoadFromAssetBundle(ab, path);
                        backgroundTex.mainTexture = image;
                    }
                });
            }
            else
            {
                Texture2D image = (Texture2D)FS.LoadFromAssetBundle(null, path);
                backgroundTex.mainTexture = image;
            }

        }
    }
}
