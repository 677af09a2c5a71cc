/*
 * Runs the preset chat picker on the combat screen, which sends the chosen message and blocks
 * further sending for a while after two messages. On Awake it takes its references from an
 * XDataChooseChatMessage component, builds msgList from one string ID range picked by map mode,
 * and subscribes to menu clicks, global UI clicks and the chat result event. Show pushes the
 * message texts into the popup menu. A menu click raises a chat request. Each result event for the
 * local character raises chatTimes, and Update uses that count to swap the choose button for a
 * countdown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.DataManager.Combat;
using selneRo.Project.Assets.Scripts.UIDataManager;
using cybeZo;
using selneRo.GameLogic.UILogic;
using UILogicEventDefine = selneRo.GameLogic.UILogic.UILogicEventDefine;

public class ChooseChatMessage :MonoBehaviour {

    /// <summary>
    /// Pairs a string table ID with its text, so that a menu index can be mapped back to the ID
    /// sent in the request.
    /// </summary>
    struct chatMessageParam
    {
        public int strID;
        public string msg;
    }

    private PopupMenuPanel chatMessagePopupList;
    private GameObject noChat;
    private GameObject chooseChat;
    private UILabel lbTips;
    /// <summary>
    /// The throttle window in seconds: once chatTimes reaches chatMaxTime, the countdown shows
    /// until this many seconds have passed since counting began.
    /// </summary>
    const int intervalTime = 7;
    const int chatMaxTime = 2;
    /// <summary>
    /// Fallback menu contents, replaced in InitChatMessageListInfo only when GetWordList found at
    /// least one message.
    /// </summary>
    string[] contentArray = new string[]{
        "我要去上路！",
        "我要去下路！",
        "我要去打野！"
    };
    private List<chatMessageParam> msgList = new List<chatMessageParam>();
    /// <summary>
    /// ID ranges for each map mode; GetWordList copies one pair into minStrID/maxStrID, which both
    /// fill msgList and bound the IDs _SelectChatMessage will send.
    /// </summary>
    private int min3v3StrID = 4801;
    private int max3v3StrID = 4900;
    private int min5v5StrID = 4701;
    private int max5v5StrID = 4800;
    private int minStrID = 4701;
    private int maxStrID = 4800;
    UILabel lbChatCDTime;
    float addTime;
    int chatTimes;

	/// <summary>
	/// Must run before Show, because Init fills msgList and attaches the popup handlers that Show
	/// and the clicks rely on.
	/// </summary>
	void Awake ()
    {
        XDataChooseChatMessage xDataChooseChatMessage = this.GetComponent<XDataChooseChatMessage>();
        if (xDataChooseChatMessage != null)
        {
            this.enabled = xDataChooseChatMessage.enabled;
			chatMessagePopupList = xDataChooseChatMessage.chatMessagePopupList.gameObject.GetComponent<PopupMenuPanel>();
            
			if(chatMessagePopupList == null)
			{
			   chatMessagePopupList  = xDataChooseChatMessage.chatMessagePopupList.gameObject.AddComponent<PopupMenuPanel>();
			}
            noChat = xDataChooseChatMessage.noChat;
            chooseChat  = xDataChooseChatMessage.chooseChat;
            lbTips = xDataChooseChatMessage.lbTips;
        }
		Init();
	}

    /// <summary>
    /// addTime grows only while chatTimes is above zero, so the window starts at the first counted
    /// message and the count clears 7 seconds later.
    /// </summary>
    void Update()
    {
        if(chatTimes > 0) 
        {
            addTime += Time.deltaTime;
            if(addTime >= intervalTime) 
            {
                chatTimes = 0;
            }
        } 
        else 
        {
            addTime = 0;
        }
        
        if(chatTimes >= chatMaxTime) 
        {
            if(!noChat.activeSelf) 
            {
                SwitchChatButton(false);
            }
            // Example: with addTime at 2.3 the cast truncates 4.7, so the label reads (4).
            NoChatCDTime((int)(intervalTime - addTime));
        } 
        else if(noChat.activeSelf) 
        {
            // Leaving the blocked state restarts the timer, so the next window begins at zero.
            addTime = 0;
            SwitchChatButton(true);
        }
    }

    void OnDestroy()
    {
        RemoveListeners();
    }

    public void Show()
    {
        InitChatMessageListInfo();
    }

    void Init()
    {
        InitComponent();
        InitData();
        InitListeners();
    }

    void InitComponent()
    {
        if (noChat)
        {
           lbChatCDTime = noChat.transform.FindChild("Num").GetComponent<UILabel>();
        }
    }

    void InitData()
    {
        msgList.Clear();
        GetWordList();
    }

    void InitListeners()
    {
        chatMessagePopupList.OnButtonClick += OnButtonClick;
		chatMessagePopupList.OnClickSwitch += OnClickSwitch;
		UICamera.onClick += AnyClick;
        TSingleton<UILogicManager>.GetInstance().AddEventListener(UILogicEventDefine.EUILogicEvent.NotifyBPChatMessageResult, NotifyBPChatMessageResult);
    }

    void RemoveListeners()
    {
        chatMessagePopupList.OnButtonClick -= OnButtonClick;
        UICamera.onClick -= AnyClick;
        TSingleton<UILogicManager>.GetInstance().RemoveEventListener(UILogicEventDefine.EUILogicEvent.NotifyBPChatMessageResult, NotifyBPChatMessageResult);
    }

    private void InitChatMessageListInfo()
    {
        if (chatMessagePopupList != null)
        {
            if(msgList.Count > 0)
            {
                // Rebuilt from msgList so that each menu position matches the msgList entry at the
                // same index.
                contentArray = new string[msgList.Count];
                for(int i=0;i<msgList.Count;i++)
                {
                    contentArray[i] = msgList[i].msg;
                }
            }
            chatMessagePopupList.ModifyContents(contentArray);
        }
    }

    void OnButtonClick()
    {
        if (chatMessagePopupList != null)
        {
            // Index is the menu position; below msgList.Count it maps to the string ID at that
            // position.
            int strIndex = chatMessagePopupList.Index;
            _SelectChatMessage(strIndex);
            if(strIndex < msgList.Count)
            {
                int myStrID = msgList[strIndex].strID;
                _SelectChatMessage(myStrID); 
            }
            
        }

    }

	void OnClickSwitch()
	{
		// Unsubscribes itself, so the tips text is set on the first switch click only.
		chatMessagePopupList.OnClickSwitch -= OnClickSwitch;
		int strID = 4523;
		if (lbTips != null && lbTips.text != UIHelper.getString(strID))
		{
			lbTips.text = UIHelper.getString(strID);
		}
	}

    private void _SelectChatMessage(int messageID)
    {
        // Both bounds are inclusive; IDs outside the range for the current map mode are never
        // sent.
        if (messageID >= minStrID && messageID <= maxStrID)
        {
            TSingleton<UILogicManager>.GetInstance().RaiseUIEvent(UILogicEventDefine.EUILogicEvent.ReqBPChatMessage, messageID);
        }
    }

    void GetWordList()
    {
        if (TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.MODE_DIGNITY ||
            TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.MODE_TEACH ||
            TSingleton<CombatDataRemoteManager>.GetInstance().MapMode == CombatMapMode.MODE_5V5_SUMMITWAR)//荣耀战场，教学或巅峰联赛
        {
            minStrID = min5v5StrID;
            maxStrID = max5v5StrID;
        }
        else
        {
            minStrID = min3v3StrID;
            maxStrID = max3v3StrID;
        }
        // The upper bound is exclusive, so in 5v5 modes IDs 4701 to 4799 are scanned, and texts
        // that are null, empty or one character long are skipped.
        for (int i = minStrID; i < maxStrID; i++)
        {
            if (!string.IsNullOrEmpty(UIHelper.getString(i)) && UIHelper.getString(i).Length > 1)
            {
                chatMessageParam data = new chatMessageParam();
                data.strID = i;
                data.msg = UIHelper.getString(i);
                msgList.Add(data);//不显示空字符串
            }
        }
    }

    void AnyClick(GameObject go)
    {
        // Clicks inside this component's own hierarchy are ignored; any other click closes an open
        // menu through ResetToBegin.
        ChooseChatMessage messagePopup = NGUITools.FindInParents<ChooseChatMessage>(go);

        if (messagePopup != null || chatMessagePopupList == null)
        {
            return;
        }

        if (chatMessagePopupList.IsOpen)
        {
            chatMessagePopupList.ResetToBegin();
        }
    }

    void NotifyBPChatMessageResult(object param)
    {
        ChatMessageParam parameter = param as ChatMessageParam;
        // Only results for the local character count toward the chatMaxTime limit.
        if (parameter.charID != TSingleton<UserData>.GetInstance().charId)
        {
            return;
        }
        chatTimes += 1;
    }

    void SwitchChatButton(bool canChat)
    {
        StartCoroutine(DelaySwitchChatButton(canChat));
    }

    IEnumerator DelaySwitchChatButton(bool canChat)
    {
        // The buttons swap 0.4 seconds after the state change, not in the same frame.
        yield return new WaitForSeconds(0.4f);
        if (noChat)
        {
            noChat.SetActive(!canChat);
        }
        if (chooseChat)
        {
            chooseChat.SetActive(canChat);
        }
    }

    private void NoChatCDTime(int CDTime)
    { 
        if(lbChatCDTime)
        {
            lbChatCDTime.text = "(" + CDTime.ToString() + ")";
        }
    }
}
