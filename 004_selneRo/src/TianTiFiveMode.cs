/*
 * Sets up the five-player entry for the MAP_MODE_TIANTI_FIVE map and shows the player's progress
 * on it. Awake copies map mode, player count and UI references from an attached
 * XDataTianTiFiveMode, then runs Init. Init reads limits from BattleModeManager and passes the
 * player's ladder5v5TotalCount to SetLadderType. It then greys or unlocks the entry from
 * ladderType5v5 and shows either a grade counter or a row of promotion lights. A click stores this
 * mode's settings in CombatDataRemoteManager and raises the event that moves to the prepare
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


public class TianTiFiveMode : BaseBattleMode
{
    private CombatMapMode mMapMode = CombatMapMode.MAP_MODE_TIANTI_FIVE;
    private CombatPlayerNumberMode mPlayerNum = CombatPlayerNumberMode.MODE_FIVE;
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
        
        XDataTianTiFiveMode modeData = GetComponent<XDataTianTiFiveMode>();
        // Values from the data component replace the field defaults; without it, the entry keeps
        // MAP_MODE_TIANTI_FIVE and MODE_FIVE and every UI reference stays null, so the display
        // steps below do nothing.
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
        // InitData runs before ShowState and ShowBattleSituation because it passes the total count
        // to SetLadderType. Both later steps read ladderType5v5 from the same manager.
        InitData();
        InitListener();
        AddExtraButton();
        ShowState();

        ShowBattleSituation(BattleModeManager.GetInstance().ladderType5v5);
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
        mMaxGradeTime = BattleModeManager.GetInstance().Get5v5MaxLadderGradeNum(UIHelper.GetVersionOfServer());
        mMaxPromotionTime = BattleModeManager.GetInstance().maxLadderPromotionNum;
        mMinHonor = BattleModeManager.GetInstance().ladderMinHonor;
        mMinHeroCount = BattleModeManager.GetInstance().ladderMinHeroCount;
        BattleModeManager.GetInstance().SetLadderType(TSingleton<UserData>.GetInstance().ladder5v5TotalCount, UIHelper.GetVersionOfServer(), CombatMapMode.MAP_MODE_TIANTI_FIVE);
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
            // Assigning onClick replaces any handler already on this listener rather than adding
            // another one.
            UIEventListener.Get(mExtraBtn).onClick = (GameObject g) =>
            {
                OnClick();
            };
        }
    }

    private void OnClick()
    {
        // An ongoing match blocks the click even when there is no mode panel; the panel check
        // applies only when a panel was found.
        if (TSingleton<UserData>.GetInstance().IsMatchingGame)
        {
            return;
        }
        if (mModePanel != null && !mModePanel.IsCanClickMode())
        {
            return;
        }

        //安全相关
        if (!ThirdPtfMgr.Instance.CheckDeviceScore())
        {
            // The check panel is given OnClickEnter, which goes on to SetMode when the panel
            // invokes it. A failed device check therefore delays entry instead of ending it here.
            PlayerUIManager.UIManager.Instance.GetPanel<MessageCheckPanel>(UIPrefabManager.UIDefine["MessageCheckPanel"], true).ShowMessage(
                 UIStringHelper.GetUIStringInfo(4506), OnClickEnter);
            return;
        }
        
        SetMode();
    }

    private void OnClickEnter()
    {
        SetMode();
    }

    private void SetMode()
    {
        // All three settings are written before the event is raised. Anything handling
        // ChangeStateToOrgIndexPrepare that reads them then finds this mode's values.
        TSingleton<CombatDataRemoteManager>.GetInstance().MapMode = mMapMode;
        TSingleton<CombatDataRemoteManager>.GetInstance().TeamMode = teamMode;
        TSingleton<CombatDataRemoteManager>.GetInstance().PlayerNumberMode = mPlayerNum;
        TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.ChangeStateToOrgIndexPrepare, null);
    }

    private void ShowState()
    {
        // Any ladder type other than LADDER_NONE counts as unlocked: the background is shown in
        // colour and the lock object is hidden.
        mIsRelieve = BattleModeManager.GetInstance().ladderType5v5 != LadderType.LADDER_NONE;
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
        // Grade and late-grade states show the player's 5v5 total against the maximum read in
        // InitData. Promotion shows the lights. Any other type changes nothing here.
        if (type == LadderType.LADDER_GRADE || type == LadderType.LADDER_LATEGRADE)
        {
            if (mGradeObj)
            {
                mGradeObj.SetActive(true);
            }
            if (mGradeTimeLabel)
            {
                mGradeTimeLabel.text = TSingleton<UserData>.GetInstance().ladder5v5TotalCount.ToString();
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
            int[] result = TSingleton<BattleModeManager>.GetInstance().ladder5v5PromotionResult;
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

        // The row is updated only when there are at least as many light slots as results. For
        // example, 6 results with 5 slots update no slot at all.
        if (result.Length <= mPromotionTimeTrans.Length)
        {
            for (int i = 0, max = result.Length; i < max; i++)
            {
                if (mPromotionTimeTrans[i] != null)
                {
                    GameObject greenLight = mPromotionTimeTrans[i].Find("GreenLight").gameObject;
                    GameObject redLight = mPromotionTimeTrans[i].Find("RedLight").gameObject;
                    // With results {1, 2, 0} and five slots, slot 0 shows green, slot 1 shows red,
                    // slot 2 shows neither, and slots 3 and 4 keep their current state. A value
                    // outside 0 to 2 also leaves its slot as it was.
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
