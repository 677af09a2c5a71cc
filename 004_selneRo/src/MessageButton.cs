/*
 * Shows a red dot on the message button while any of four sources is pending: unread mail, new
 * friend applications, new corps applications or new corps invites. Each source's notifier calls a
 * handler that stores the value. If the value is true, the handler turns the dot on. If it is
 * false, the handler turns the dot off only when the other three stored flags are also false. A
 * self-removing game state listener requests the corps invite list once. Clicking the button
 * switches to the message state and checks friend applications.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.GameStates;
using selneRo.Project.Assets.Scripts.GameLogic.FriendSystem;
using selneRo.Project.UIScript;

using selneRo.GameLogic.UILogic;
using selneRo.GameLogic.Others.CorpsSystem;
using UnityEngine.Events;
using selneRo.GameLogic.Others;


///////mail friend corps CorpsInvite
public class MessageButton : MonoBehaviour
{
    private GameObject objRedPoint;
    
    /// <summary>
    /// Last values reported by each notifier; they let one source going false leave the dot on
    /// while another is still true.
    /// </summary>
    private bool bHaveUnreadMail;
    private bool bHavaNewFriendApply;
    private bool bHasNewCorpsApply;
    private bool bHasNewCorpsInvite;

    void Awake()
    {
        XDataMessageButton data = GetComponent<XDataMessageButton>();
        if (data != null)
        {
            enabled = data.enabled;
            objRedPoint = data.objRedPoint;
        }
        _Init();
    }

    void OnDestroy()
    {
        _RemoveListener();
    }

    void _Init()
    {
        _InitListener();

    }

    void _InitListener()
    {
        //监听游戏状态变化
        cybeZo.TSingleton<GameStateManager>.GetInstance().CurrentStateNotifier.AddListener(OnGameStateChanged); //执行一次

        //监听邮件的状态
        cybeZo.TSingleton<MailSystem>.GetInstance().hasUnReadMail.AddListener(OnNotifyMailState);
        
        FriendSystem.Instance.hasNewApply.AddListener(OnNotifyNewFriendApply);

        cybeZo.TSingleton<CorpsSystem>.GetInstance().hasNewApply.AddListener(OnNotifyNewCorpsApply);

        // These four notifiers are removed in _RemoveListener; the game state listener removes
        // itself on its first call instead.
        cybeZo.TSingleton<CorpsSystem>.GetInstance().inviteMgr.hasNewInvite.AddListener(OnNotifyNewCorpsInvite);

    }

    void _RemoveListener()
    {
        cybeZo.TSingleton<MailSystem>.GetInstance().hasUnReadMail.RemoveListener(OnNotifyMailState);
        FriendSystem.Instance.hasNewApply.RemoveListener(OnNotifyNewFriendApply);
        cybeZo.TSingleton<CorpsSystem>.GetInstance().hasNewApply.RemoveListener(OnNotifyNewCorpsApply);
        cybeZo.TSingleton<CorpsSystem>.GetInstance().inviteMgr.hasNewInvite.RemoveListener(OnNotifyNewCorpsInvite);
    }

    //监听游戏状态变化  
    void OnGameStateChanged(GameState cur, GameState last)
    {
        // Unsubscribing first means the invite list is requested only on the first state change
        // after Awake.
        cybeZo.TSingleton<GameStateManager>.GetInstance().CurrentStateNotifier.RemoveListener(OnGameStateChanged);

        cybeZo.TSingleton<CorpsSystem>.GetInstance().inviteMgr.RequestInviteList();
    }

    void OnNotifyMailState(bool bCur, bool bLast)
    {
        bHaveUnreadMail = bCur;

        if (bCur == true)
        {
            if (objRedPoint)
            {
                NGUITools.SetActive(objRedPoint, bCur);
            }
        }
        else
        {
            // Mail going false clears the dot only when nothing else is pending; e.g. with a
            // friend application still set, the dot stays on.
            if (bHavaNewFriendApply == false &&
                bHasNewCorpsApply == false &&
                bHasNewCorpsInvite == false)
            {
                NGUITools.SetActive(objRedPoint, false);
            }
        }

    }

    void OnNotifyNewFriendApply(bool bCur, bool bLast)
    {
        bHavaNewFriendApply = bCur;

        // Same rule as the mail handler, with friend applications as the source.
        if (bCur == true)
        {
            NGUITools.SetActive(objRedPoint, bCur);
        }
        else
        {
            if (bHaveUnreadMail == false &&
                bHasNewCorpsApply == false &&
                bHasNewCorpsInvite == false)
            {
                NGUITools.SetActive(objRedPoint, false);
            }
        }

    }

    void OnNotifyNewCorpsApply(bool bCur, bool bLast)
    {
        bHasNewCorpsApply = bCur;

        if (bCur == true)
        {
            NGUITools.SetActive(objRedPoint, bCur);
        }
        else
        {
            if (bHaveUnreadMail == false &&
                bHavaNewFriendApply == false &&
                bHasNewCorpsInvite == false)
            {
                NGUITools.SetActive(objRedPoint, false);
            }
        }
    }

    void OnNotifyNewCorpsInvite(bool bCur, bool bLast)
    {
        bHasNewCorpsInvite = bCur;

        // Same rule again, with corps invites as the source; the dot goes off only after all four
        // flags are false.
        if (bCur == true)
        {
            NGUITools.SetActive(objRedPoint, bCur);
        }
        else
        {
            if (bHaveUnreadMail == false &&
                bHavaNewFriendApply == false &&
                bHasNewCorpsApply == false)
            {
                NGUITools.SetActive(objRedPoint, false);
            }
        }
    }

    void OnClick()
    {
        // The friend application check is made in addition to the state change, each time the
        // button is clicked.
        cybeZo.TSingleton<GameStateManager>.GetInstance().ChangeState(GameState.MainCity_Message);
        FriendSystem.Instance.CheckApplyFriends();
    }
}
