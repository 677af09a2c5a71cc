/*
 * Sets up the three-player entry for the MAP_MODE_TIANTI map and shows the player's progress on
 * it. Awake applies an attached XDataTianTiMode before Init runs. Init loads limits from
 * BattleModeManager, hands the player's ladderTotalNum to SetLadderType, and then uses ladderType
 * to lock or unlock the entry. It also shows a grade counter or promotion lights. A click stores
 * map, team and player-count modes in CombatDataRemoteManager and raises the event for the prepare
 * screen.
 */
using selneRo.GameLogic.Others;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.UIScript;
using cybeZo;
using Debug = UnityEngine.Debug;
using UnityEngine;


public class TianTiMode : BaseBattleMode
{
    private CombatMapMode mMapMode = CombatMapMode.MAP_MODE_TIANTI;
    private CombatPlayerNumberMode mPlayerNum = CombatPlayerNumberMode.MODE_THREE;
    private GameObject mExtraBtn;
    private GameObject mGradeObj;
    private GameObject mPromotionObj;
    private UILabel mGradeTimeLabel;
    private UILabel mMaxGradeTimeLabel;
    private Transform[] mPromotionTimeTrans;
    private ModePanel mModePanel;
    private bool mIsRelieve;
    private static bool mIsOpen_TianTi = FriendHelper.IsOpenByType(EM_FriendRoomType.FRIEND_TIANTI);  //是否开启天梯

    private int mGradeTime;
    private int mMaxGradeTime;
    private int mMaxPromotionTime;
    private int mMinHonor;
    private int mMinHeroCount;

    protected override void Awake()
    {
        base.Awake();

        // The data component can change the map mode and player count, so the MAP_MODE_TIANTI and
        // MODE_THREE defaults hold only when it is absent.
        XDataTianTiMode modeData = GetComponent<XDataTianTiMode>();
        if (modeData != null)
        {
            this.enabled = modeData.enabled;
            this.mMapMode = modeData.mapMode;
            mPlayerNum = modeData.playerNum;

            mExtraBtn = modeData.extraBtn;
            mGradeObj = modeData.grade;
            mPromotionObj = modeData.promotion;
            mGradeTimeLabel = modeData.gradeTime;
            mMaxGradeTimeLabel = modeData.maxGradeTime;
            mPromotionTimeTrans = modeData.promotionTime;
        }

        Init();
    }

    protected override void OnDestroy()
    {
        RemoveListener();
        base.OnDestroy();
    }

    private void Init()
    {
        InitComponent();
        InitData();
        InitListener();
        AddExtraButton();
        ShowState();

        // This reads ladderType only after InitData has called SetLadderType with ladderTotalNum
        // and MAP_MODE_TIANTI, so it sees whatever that call leaves in the manager.
        ShowBattleSituation(BattleModeManager.GetInstance().ladderType);
    }

    private void InitComponent()
    {
        if (mModePanel == null)
        {
            mModePanel = GetModePanel();
        }

    }

    private void InitData()
    {
        PlayerUIManager.UIManager.Instance.GetPanel<ButtonTeachPanel>(UIPrefabManager.UIDefine["ButtonTeachPanelPrefab"],true).Hide();
        // The maximum depends on the server version from UIHelper and is shown next to the
        // player's count in the grade view.
        mMaxGradeTime = BattleModeManager.GetInstance().GetMaxLadderGradeNum(UIHelper.GetVersionOfServer());
        mMaxPromotionTime = BattleModeManager.GetInstance().maxLadderPromotionNum;
        mMinHonor = BattleModeManager.GetInstance().ladderMinHonor;
        mMinHeroCount = BattleModeManager.GetInstance().ladderMinHeroCount;
        BattleModeManager.GetInstance().SetLadderType(TSingleton<UserData>.GetInstance().ladderTotalNum, UIHelper.GetVersionOfServer(), CombatMapMode.MAP_MODE_TIANTI);
    }

    private void InitListener()
    {

    }

    private void RemoveListener()
    {

    }

    private void AddExtraButton()
    {
        if (mExtraBtn != null)
        {
            // The lambda drops the clicked GameObject and routes every click through OnClick, so
            // the panel check applies to this button too.
            UIEventListener.Get(mExtraBtn).onClick = (GameObject g) =>
            {
                OnClick();
            };
        }
    }

    private void OnClick()
    {
        // Only the mode panel can block the click here; with no panel, every click reaches
        // SetMode.
        if (mModePanel != null)
        {
            if (mModePanel.IsCanClickMode() == false )
            {
                return;
            }
        }

        SetMode();
    }

    private void SetMode()
    {
        // The settings must be in place before RaiseUIEvent, because the prepare-screen event
        // carries no data of its own (null is passed).
        TSingleton<CombatDataRemoteManager>.GetInstance().MapMode = mMapMode;
        TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode = teamMode;
        TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode = mPlayerNum;
        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.ChangeStateToOrgIndexPrepare, null);
    }

    private void ShowState()
    {
        // LADDER_NONE is the only locked case. It greys the background and shows the lock object.
        mIsRelieve = BattleModeManager.GetInstance().ladderType != LadderType.LADDER_NONE;
        if (backgroundTex != null)
        {
            backgroundTex.Gray = !mIsRelieve;
        }
        if (lockObject != null)
        {
            NGUITools.SetActive(lockObject, !mIsRelieve);
        }
    }

    private void ShowBattleSituation(LadderType type)
    {
        // Both views are hidden first, so at most one of them is visible after the type check.
        // With a type that is neither grade, late grade nor promotion, neither is visible.
        if (mGradeObj)
        {
            mGradeObj.SetActive(false);
        }
        if (mPromotionObj)
        {
            mPromotionObj.SetActive(false);
        }

        if (type == LadderType.LADDER_GRADE || type == LadderType.LADDER_LATEGRADE)
        {
            if (mGradeObj)
            {
                mGradeObj.SetActive(true);
            }
            if (mGradeTimeLabel)
            {
                mGradeTimeLabel.text = TSingleton<UserData>.GetInstance().ladderTotalNum.ToString();
            }
            if (mMaxGradeTimeLabel)
            {
                mMaxGradeTimeLabel.text = mMaxGradeTime.ToString();
            }
        }
        else if (type == LadderType.LADDER_PROMOTION)
        {
            if (mPromotionObj)
            {
                mPromotionObj.SetActive(true);
            }
            int[] result = TSingleton<BattleModeManager>.GetInstance().ladderPromotionResult;
            SetPromotionState(result);
        }
    }

    private void SetPromotionState(int[] result)
    {
        if (result == null)
        {
            Debug.LogError("The result is null!");
            return;
        }

        // A result array longer than the slot array leaves every light unchanged. A shorter one
        // updates only the first result.Length slots.
        if (result.Length <= mPromotionTimeTrans.Length)
        {
            for (int i = 0, max = result.Length; i < max; i++)
            {
                if (mPromotionTimeTrans[i] != null)
                {
                    GameObject greenLight = mPromotionTimeTrans[i].Find("GreenLight").gameObject;
                    GameObject redLight = mPromotionTimeTrans[i].Find("RedLight").gameObject;
                    // Value 1 lights only green, 2 only red, and 0 turns both off. For example,
                    // {0, 1} clears slot 0 and lights slot 1 green.
                    if (result[i] == 1)     //胜利
                    {
                        if (greenLight)
                        {
                            greenLight.SetActive(true);
                        }
                        if (redLight)
                        {
                            redLight.SetActive(false);
                        }
                    }
                    else if (result[i] == 2)//失败
                    {
                        if (greenLight)
                        {
                            greenLight.SetActive(false);
                        }
                        if (redLight)
                        {
                            redLight.SetActive(true);
                        }
                    }
                    else if (result[i] == 0)  //正常
                    {
                        if (greenLight)
                        {
                            greenLight.SetActive(false);
                        }
                        if (redLight)
                        {
                            redLight.SetActive(false);
                        }
                    }
                }
            }
        }
    }
}
