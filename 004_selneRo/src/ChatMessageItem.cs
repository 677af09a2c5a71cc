/*
 * Shows a player's chat message in a bubble for a few seconds. Awake reads the seat position from
 * an XDataChatMessageItem, looks up that seat, and subscribes both to the seat's hero selection
 * and to the global chat-message UI event. charID decides which messages this item shows. It is
 * set by SetPlayerInfo and replaced with the seat's PlayerID once a hero is picked. A matching
 * message fills the label and plays the in-animation. Update then counts elapsed time and plays
 * the out-animation when the limit is reached.
 */
using UnityEngine;
using selneRo.GameLogic.GameHallLogic.SelectHero;

/// <summary>
/// 聊天信息Item
/// </summary>
public class ChatMessageItem: MonoBehaviour
{
    /// <summary>
    /// Seconds a message stays up. Update adds deltaTime each frame, so a message shown at 0 s
    /// starts hiding on the first frame at or after 5 s.
    /// </summary>
    const int maxShowTime = 5;          //最长显示时间

    
    
    selneRo.GameLogic.GameHallLogic.SelectHero.TeamType teamType;
    /// <summary>
    /// 位置信息
    /// </summary>
    int seatPosition;

    UILabel lbMessage;
    Animation mAnimation;
    int charID;
    
    selneRo.GameLogic.GameHallLogic.SelectHero.SeatInfo seatInfo;
    selneRo.GameLogic.GameHallLogic.SelectHero.TeamType mTeamType;

    string animationInStr = "ChatAnimation";
    string animationOutStr = "ChatBackAnimation";
    /// <summary>
    /// 是否显示信息
    /// </summary>
    private bool isShowMessage;
    float addTime;
    #region Unity Call
    void Awake()
    {
        // When an XDataChatMessageItem is attached, its enabled flag and seat position are copied
        // first. This must happen before Init, because InitData uses seatPosition for the seat
        // lookup.
        XDataChatMessageItem xData = GetComponent<XDataChatMessageItem>();
        if (xData != null)
        {            
            this.enabled = xData.enabled;
            seatPosition = xData.seatPosition;            
        }

        Init();
    }

    void Update()
    {
        if (isShowMessage)
        {
            // A second message arriving while one is showing does not restart this count. addTime
            // is only cleared by HideMessage, or while nothing is shown.
            addTime += Time.deltaTime;
            if (addTime >= maxShowTime)
            {
                HideMessage();
            }
        }
        else
        {
            addTime = 0f;
        }
    }

    void OnDestroy()
    {
        RemoveListeners();
    }
    #endregion
    #region Core
    /// <summary>
    /// 初始化
    /// </summary>
    void Init()
    {
        InitComponent();
        InitData();
        InitListeners();
    }

    /// <summary>
    /// 初始化组件
    /// </summary>
    void InitComponent()
    {
        Transform tfChild = transform.FindChild("Label");
        if (tfChild)
        {
            lbMessage = tfChild.GetComponent<UILabel>();
        }

        // The Animation comes from the parent, so the in and out clips play on the parent object
        // rather than on this one.
        mAnimation = transform.parent.GetComponent<Animation>();
    }

    /// <summary>
    /// 初始化数据模块
    /// </summary>
    void InitData()
    {        
        if (lbMessage)
        {
            lbMessage.text = string.Empty;
        }

        seatInfo = selneRo.GameLogic.GameHallLogic.SelectHero.SelectHeroSystem.Instance.PlayerSelectMgr.GetSeatInfo(teamType, seatPosition);       
    }

    /// <summary>
    /// 初始化监听管理器
    /// </summary>
    void InitListeners()
    {
        if (seatInfo != null)
        {            
            seatInfo.SelectHeroID.AddListener(OnSelectHeroChanged);
        }

        selneRo.GameLogic.UILogic.UILogicManager.Instance.AddEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.UILogicEvent_NotifyChatMessage, NotifyBPChatMessage);
    }

    void RemoveListeners()
    {        
        selneRo.GameLogic.UILogic.UILogicManager.Instance.RemoveEventListener(selneRo.GameLogic.UILogic.UILogicEventDefine.EUILogicEvent.UILogicEvent_NotifyChatMessage, NotifyBPChatMessage);
    }


    #endregion

    #region Event

    /// <summary>
    /// 通知事件
    /// </summary>
    /// <param name="param"></param>
    void NotifyBPChatMessage(object param)
    {
        selneRo.GameLogic.UILogic.ChatMessageParam messageParam = (selneRo.GameLogic.UILogic.ChatMessageParam)param;

        // Items whose teamType is Right ignore every chat message, whatever the charID.
        if (teamType == selneRo.GameLogic.GameHallLogic.SelectHero.TeamType.Right)
        {
            return;
        }

        //如果charID匹配上才进行显示
        if (charID == messageParam.charID)
        {
            if (lbMessage)
            {
                lbMessage.text = UIHelper.getString(messageParam.messageID);                
            }

            if (mAnimation)
            {
                UIHelper.PlayAnimationForward(mAnimation, animationInStr);                
            }

            isShowMessage = true;
        }
    }


    void OnSelectHeroChanged(int cur, int last)
    {
        if (cur > 0)
        {
            // Once the seat has a hero (cur above 0), incoming messages are matched against the
            // seat's PlayerID instead of the id passed to SetPlayerInfo.
            charID = seatInfo.PlayerID;
        }
    }
    #endregion
    #region Public Method

    public void SetPlayerInfo(BanPlayerInfo playerInfo)
    {
        // Overwrites charID directly. A later hero selection on the seat can replace it again
        // through OnSelectHeroChanged.
        charID = playerInfo.PlayerCharID;
        teamType = playerInfo.teamType;
    }
    #endregion

    #region Private Method
    /// <summary>
    /// 隐藏文字信息
    /// </summary>
    void HideMessage()
    {
        //需求原来是从最上面飘过然后消失,现在改成直接在下面的消失。
        if (mAnimation)
        {
            UIHelper.PlayAnimationForward(mAnimation, animationOutStr);
        }
        addTime = 0f;
        isShowMessage = false;
    }
    #endregion
}
