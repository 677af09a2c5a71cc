/*
 * Drives one battle-mode entry. After the base setup, an attached XDataRoomMode decides whether
 * the component stays enabled. Init then works out how many more battles are needed to unlock the
 * mode, and greys the background and shows the lock while that number is above zero. A click is
 * ignored while blocked. If battles are still needed, it shows a message instead. Otherwise it
 * switches the game state to PREPARE and hides the teaching panel.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.GameLogic.Others;
using selneRo.Project.UIScript;
using selneRo.GameLogic.UILogic;
using cybeZo;

public class RoomMode : BaseBattleMode
{
    private CombatMapMode mMapMode = CombatMapMode.MAP_MODE_FIVE_ROOM;
    private CombatPlayerNumberMode mPlayerNum = CombatPlayerNumberMode.MODE_FIVE;
    private ModePanel mModePanel;
    private int mNeedBattleTime;

    private static bool mIsOpen_Room = FriendHelper.IsOpenByType(EM_FriendRoomType.FRIEND_FIVE_ROOM);  //是否开启房间

    protected override void Awake()
    {
        base.Awake();
        
        XDataRoomMode modeData = GetComponent<XDataRoomMode>();
        if (modeData != null)
        {
            this.enabled = modeData.enabled;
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

    private void OnClick()
    {
        if (mModePanel != null)
        {
            // The matching check sits inside the panel check, so when there is no mode panel an
            // ongoing match does not block the click.
            if (mModePanel.IsCanClickMode() == false || TSingleton<UserData>.GetInstance().IsMatchingGame == true)
            {
                return;
            }
        }
        if (mNeedBattleTime > 0)
        {
            string tString = UIStringHelper.GetUIStringInfo(1171);
            tString = string.Format(tString, mNeedBattleTime);
            PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true).ShowMessage(tString, MessageTipType.Long);
            return;
        }
        SetMode();
    }

    private void SetMode()
    {
        TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.PREPARE);
        PlayerUIManager.UIManager.Instance.GetPanel<ButtonTeachPanel>(UIPrefabManager.UIDefine["ButtonTeachPanelPrefab"],true).Hide();
    }
    

    private void ShowState()
    {
        // For example, a result of 3 greys the background and shows the lock; a later click then
        // shows UI string 1171 formatted with 3 and returns before SetMode.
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
}
