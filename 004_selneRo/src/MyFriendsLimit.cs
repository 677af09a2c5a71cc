/*
 * Shows the friend count as "online/limit" and handles the button that raises the limit. Awake
 * copies the label and button from XDataMyFriendsLimit, wires the button, and subscribes to
 * FriendSystem's list, info and limit events. OnDestroy removes those subscriptions. Events are
 * ignored while the object is inactive, and OnEnable re-reads both numbers. The property setters
 * redraw the label only when a value changes.
 */
using UnityEngine;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;
using selneRo.Project.Assets.Scripts.DataManager.Friend;
using selneRo.GameLogic.UILogic;
using selneRo.Project.Helper;

public class MyFriendsLimit : UnityEngine.MonoBehaviour
{
    private UILabel mNumLb;
    private GameObject mExtendBtn;
    private int mOnlineNum; //当前在线人数 (不含离线)
    private int mLimitNum; //当前上限

    public int onlineNum
    {
        get { return mOnlineNum; }
        // Redraws only on an actual change, so repeated event values cost nothing.
        private set
        {
            if (mOnlineNum != value)
            {
                mOnlineNum = value;
                UpdateNum();
            }
        }
    }
    public int limitNum
    {
        get { return mLimitNum; }
        private set
        {
            if (mLimitNum != value)
            {
                mLimitNum = value;
                UpdateNum();
            }
        }
    }

    void Awake()
    {
        XDataMyFriendsLimit xData = GetComponent<XDataMyFriendsLimit>();
        if (null != xData)
        {
            enabled = xData.enabled;
            this.mNumLb = xData.num;
            this.mExtendBtn = xData.extendBtn;
        }

        Init();
    }

    /// <summary>
    /// Both numbers are re-read because events were ignored while the object was inactive. The
    /// explicit UpdateNum covers a first enable where neither value changed, such as 0 and 0.
    /// </summary>
    void OnEnable()
    {
        onlineNum = GetOnlineFriendNum();
        limitNum = FriendSystem.Instance.friendLimitNum.Value;
        UpdateNum();
    }
    void OnDestroy()
    {
        RemoveListener();
    }

    void Init()
    {
        InitComponent();
        AddListener();
    }
    void InitComponent()
    {
        if(mExtendBtn)
        {
            UIEventListener.Get(mExtendBtn).onClick = OnClickExtend;
        }
    }

    void AddListener()
    {
        UnityEngine.Events.UnityAction<bool> listener = OnNotifyFriendListChanged;
        UnityEngine.Events.UnityAction<FriendData> listener2 = OnNotifyFriendInfoChanged;
        UnityEngine.Events.UnityAction<int, int> callback = OnNotifyFriendLimitNumChanged;

        FriendSystem.Instance.AddFriendListUpdatedListener(listener);
        FriendSystem.Instance.AddFriendInformationCallBack(listener2);
        FriendSystem.Instance.friendLimitNum.AddListener(callback);
    }
    /// <summary>
    /// Builds new delegates over the same instance methods. These compare equal to the ones added
    /// in AddListener, so the matching subscriptions are found.
    /// </summary>
    void RemoveListener()
    {
        UnityEngine.Events.UnityAction<bool> listener = OnNotifyFriendListChanged;
        UnityEngine.Events.UnityAction<FriendData> listener2 = OnNotifyFriendInfoChanged;
        UnityEngine.Events.UnityAction<int, int> callback = OnNotifyFriendLimitNumChanged;

        FriendSystem.Instance.RemoveFriendListUpdatedListener(listener);
        FriendSystem.Instance.RemoveFriendInformationCallBack(listener2);
        FriendSystem.Instance.friendLimitNum.RemoveListener(callback);
    }

    void OnClickExtend(UnityEngine.GameObject go)
    {
        // A positive expendFriendTime shows message 4520 and stops, so only the first expansion is
        // offered.
        if (FriendSystem.Instance.expendFriendTime > 0)
        {
            MessageOKPanel messageOKPanel = PlayerUIManager.UIManager.Instance.GetPanel<MessageOKPanel>(UIPrefabManager.UIDefine["MessageOKPanel"], true);
            if (messageOKPanel != null)
                messageOKPanel.ShowMessage(UIStringHelper.GetUIStringInfo(4520), MessageTipType.Default);
            return;
        }

        // The same cost type, 2, is used for the price lookup and for the request.
        int costType = 2;
        int cost = TSingleton<CommonLuaManager>.GetInstance().GetCostForExpendFriend(FriendSystem.Instance.expendFriendTime, costType);
        
        // The second argument is the maximum after expanding. With expendFriendTime 0 it shows
        // GetMaxFriendNum(1).
        string message = string.Format(UIStringHelper.GetUIStringInfo(4521),
            cost, TSingleton<CommonLuaManager>.GetInstance().GetMaxFriendNum(FriendSystem.Instance.expendFriendTime + 1));


        // The limit request is made only inside the callback handed to Show.
        PlayerUIManager.UIManager.Instance.GetPanel<BuyPromptPanel>(UIPrefabManager.UIDefine["DiamondPromptPanel"], true).Show(message, cost, UIStringHelper.GetUIStringInfo(107), (() =>
        {
            FriendSystem.Instance.RequestExpendFriendLimit(costType);
        }));
    }

    void OnNotifyFriendListChanged(bool bAdd)
    {
        // Skipped while inactive, because OnEnable recounts when the object becomes active again.
        if (!gameObject.activeInHierarchy)
            return;

        onlineNum = GetOnlineFriendNum();
    }
    void OnNotifyFriendInfoChanged(FriendData friend)
    {
        if (!gameObject.activeInHierarchy)
            return;

        onlineNum = GetOnlineFriendNum();
    }
    void OnNotifyFriendLimitNumChanged(int num, int last)
    {
        if (!gameObject.activeInHierarchy)
            return;

        // The previous limit, last, is not used.
        limitNum = num;
    }

    void UpdateNum()
    {
        if (mNumLb)
        {
            // For example, 12 friends present out of a limit of 50 shows "12/50".
            mNumLb.text = string.Format("{0}/{1}", onlineNum, limitNum);
        }
    }
    /// <summary>
    /// Counts non-null entries whose status is not OFFLINE, so fighting friends are counted too. A
    /// null list gives 0.
    /// </summary>
    private int GetOnlineFriendNum()
    {
        System.Collections.Generic.List<FriendData> friendDataList = FriendSystem.Instance.FriendList;
        int count = 0;
        if (friendDataList != null)
        {
            for (int i = 0, imax = friendDataList.Count; i < imax; i++)
            {
                FriendData data = friendDataList[i];
                if (data != null && data.CurrentStatus != FriendStatus.FRIEND_STATUS_OFFLINE)
                {
                    count++;
                }
            }
        }

        return count;
    }
}
