/*
 * Takes JSON callback messages from the Android SDK layer, parses them with LitJson and routes
 * each one by its callbackType string to a small handler that logs it and passes it on to the
 * ThirdPtfMgr.Instance singleton. Every message needs callbackType, code and data, and a few types
 * also read extra top-level fields. Only the init, login, logout and bind handlers check code, and
 * only for zero; the others forward whatever they get. The two OBB methods are not reached through
 * the switch: they take a raw string and write progress into the GameExtractSystem singleton.
 */
using System;
using UnityEngine;
using Assets.GameScripts.Others;
using LitJson;

public class ThirdPtfCallBack_Android : MonoBehaviour {
	
	/// <summary>
	/// Parses the whole message before dispatching, so callbackType must be a JSON string, code a
	/// JSON integer and data, for every routed case, a JSON string, or the explicit casts fail.
	/// </summary>
	public void OnGameSdkCallback(string jsonstr)
	{
        Debug.Log("SdkCallbackMessage - OnGameSdkCallback message: jsonstr=" + jsonstr);
        JsonData j = JsonMapper.ToObject(jsonstr);
        string callbackType = (string)j["callbackType"];
        int code = (int)j["code"];
        JsonData data = j["data"];

        // A callbackType with no matching case is ignored without logging; the empty cases such as
        // FloatMenu and UserCenter are also accepted and dropped.
        switch (callbackType)
        {
            case "InitSDK":
                OnInitResult(code, (string)data);
                break;

            case "Login":
                OnLoginResult(code, (string)data);
                break;

            case "Logout":
                OnLogout(code, (string)data);
                break;

            case "FloatMenu":
                break;

            case "UserCenter":
                break;

            case "EnterUI":
                break;

            case "Pay":
                OnPayCallback(code, (string)data);
                break;

            case "UPointCharge":
                break;

            case "IsUCVip":
                break;

            case "GetUCVipInfo":
                break;

            case "ExitSDK":
                OnExitSDK(code, (string)data);
                break;

            case "WxShare":
                OnWxShare(code, (string)data);
                break;

            case "ReceiveVoice":
                OnReceiveVoice(code, (string)data);
                break;
            case "ReqBlockList":
                onReqBlockList(code, (string)data);
                break;
            case "AutoStopTalk":
                onAutoStopTalk(code, (string)data);
                break;
            case "Block":
                onBlocked(code, (string)data);
                break;
            case "Unblock":
                onUnblocked(code, (string)data);
                break;
            case "BlockBy":
                onBlockedBy(code, (string)data);
                break;
            case "VoiceLogin":
                onVoiceLogin(code, (string)data);
                break;
            case "VoiceEnterRoom":
                onVoiceEnterRoom(code, (string)data);
                break;
            case "VoiceLeaveRoom":
                onVoiceLeaveRoom(code, (string)data);
                break;
            case "FBInviteComplete":
                OnFbInvite(code, (string)data);
                break;
            case "FBLoginInComplete":
                OnFbLogin(code, (string)data);
                break;
            case "FBLoginOutComplete":
                OnFbLogout(code, (string)data);
                break;
            case "FbFriendInfo":
                // FbFriendInfo carries name and url as top-level fields next to data, not inside
                // it.
                JsonData name = j["name"];
                JsonData url = j["url"];
                OnFbFriendInfo(code, (string)name, (string)url,(string)data);
                break;
            case "channelIdChanged":
                OnChannelIdChanged(code, (string)data);
                break;
            case "AfreecaTvInfo":
                JsonData clanname = j["clanname"];
                JsonData clanid = j["clanid"];
                JsonData master = j["master"];
                JsonData nickname = j["nickname"];
                JsonData head = j["head"];
                JsonData clanhead = j["clanhead"];
                // master is cast to bool, so the SDK must send it as a JSON boolean, not a string.
                OnAfreecaTvInfo(code, (string)clanname, (string)clanid, (bool)master, (string)nickname, (string)head, (string)clanhead);
                break;
            case "AccountBind":
                OnBindResult(code, (string)data);
                break;
            case "YYBUpdateInfo":
                // YYBUpdateInfo skips the usual handler-and-log step and goes straight to the
                // manager, ignoring code.
                ThirdPtfMgr.Instance.UpdateYYBInfo((string)data);
                break;

        }
	}

    void OnChannelIdChanged(int code, string msg)
    {
        Debug.Log("android OnChannelIdChanged finished");
        ThirdPtfMgr.Instance.OnChannelIdChanged(msg);
    }

    void OnAfreecaTvInfo(int code, string clanname,string clanid,bool master,string nickname,string head,string clanhead)
    {
        Debug.Log(string.Format("OnGameSdkCallback - OnAfreecaTvInfo: code={0},clanname={1},clanid={2}, master={3} , nickname={4}", code, clanname, clanid, master, nickname));
        ThirdPtfMgr.Instance.AfreecaTv_Info(clanname, clanid, master, nickname, head, clanhead);
    }

    void OnFbFriendInfo(int code,string name,string url,string data)
    {
        Debug.Log(string.Format("OnGameSdkCallback - OnFbFriendInfo: code={0},name={1},url={2}, msg={3}", code, name,url, data));
        ThirdPtfMgr.Instance.FbFriendInfo(code,name, url, data);
    }

	void OnInitResult(int code, string msg)
	{
		Debug.Log(string.Format("OnGameSdkCallback - OnInitResult: code={0}, msg={1}", code, msg));
        // Zero means success and is the only case that tells the manager; any other code only logs
        // UIHelper string 173.
        if (code == 0)
		{
			Debug.Log("init succeeded");
            ThirdPtfMgr.Instance.SDKInitFinished(null);
		}
		else 
		{
            Debug.Log(UIHelper.getString(173));
		}
	}

    void OnBindResult(int code, string msg)
    {
        Debug.Log(string.Format("OnBindCallback - OnBindResult: code={0}, msg={1}", code, msg));
        // A non-zero bind result is dropped with nothing logged beyond the line above.
        if (code == 0)
        {
            Debug.Log("bind success!");
            ThirdPtfMgr.Instance.SDKAccountBind(msg);
        }
    }

    /// <summary>
    /// Only sets the flag and ignores param.
    /// </summary>
    void OnUnzipObbSuc(string param)
    {
        DevDebug.Log("OnUnzipObbSuc");
        Singleton<GameExtractSystem>.instance.LoadObbSuccess = true;
    }

    void OnUnzipObbRate(string param)
    {
        DevDebug.Log("OnUnzipObbRate- " + param);
        // Expects at least three comma-separated fields and uses only the second, so "a,12,b" sets
        // the count to 12. Shorter input is ignored, and a non-numeric second field makes
        // int.Parse throw.
        string[] data = param.Split(',');
        if (data.Length >= 3)
        {
            int count = int.Parse(data[1]);
            Singleton<GameExtractSystem>.instance.nObbExtractCount = count;
        }
        
    }

	void OnLoginResult(int code, string msg)
	{        
		Debug.Log(string.Format("OnGameSdkCallback - OnLoginResult: code={0}, msg={1}", code, msg));
        // A failed login is logged above but not forwarded, so the manager hears only about
        // successes.
        if (code == 0)
		{   
			Debug.Log("login success!");            
            ThirdPtfMgr.Instance.SDKLoginIn(msg);
		}
	}

	void OnLogout(int code, string msg)
	{
		Debug.Log(string.Format("OnGameSdkCallback - OnLogout: code={0}, msg={1}", code, msg));
		// Only a zero code clears the login state in the manager; a failed logout just logs.
		if (code == 0)
		{
			Debug.Log("Logout Suc!");
            ThirdPtfMgr.Instance.SDKLoginOut(null);
		}
		else
		{
			Debug.Log("Logout Error!");
		}
	}

	/// <summary>
	/// Quits the application whatever code and msg hold.
	/// </summary>
	void OnExitSDK(int code, string msg)
	{
		Debug.Log("SDK ensure exit!");
		Application.Quit();
	}

	void OnPayCallback(int code, string msg)
	{
		Debug.Log("pay callback");
        // Forwards msg whatever the code, so the manager has to tell success from failure by the
        // message itself.
        ThirdPtfMgr.Instance.SDKPurchaseFinished(msg);
	}

    void OnWxShare(int code, string msg)
    {
        Debug.Log("android wxShare finished");

        // Passes null, so the share code and message go no further than this method.
        ThirdPtfMgr.Instance.OnWxShareResult(null);

    }

    void OnReceiveVoice(int code, string msg)
    {
        Debug.Log("android OnReceiveVoice " + msg);
        // An empty message is dropped before splitting.
        if (string.IsNullOrEmpty(msg))
        {
            return;
        }
        int tempVal;
        string[] strArray = msg.Split(',');
        // The first comma-separated field must be an integer: for "42,xyz" the manager receives
        // "42" and the full "42,xyz"; for "abc,xyz" nothing is forwarded.
        if (!int.TryParse(strArray[0], out tempVal))
        {
            return;
        }
        ThirdPtfMgr.Instance.callOnReceiveVoiceListener(strArray[0], msg);
    }
    void onReqBlockList(int code, string msg)
    {
        Debug.Log("android onReqBlockList ");        
        // This and the following voice and block handlers forward msg unchanged and ignore code;
        // some go through manager methods and others invoke manager members directly.
        ThirdPtfMgr.Instance.OnReqBlockList.Invoke(msg);

    }
    void onAutoStopTalk(int code, string msg)
    {
        Debug.Log("android onAutoStopTalk ");
        ThirdPtfMgr.Instance.OnAutoStopTalk.Invoke(msg);

    }
    void onBlocked(int code, string msg)
    {
        Debug.Log("android onBlocked ");
        ThirdPtfMgr.Instance.callOnBlockedListener(msg);

    }
    void onUnblocked(int code, string msg)
    {
        Debug.Log("android onUnblocked ");
        ThirdPtfMgr.Instance.callOnUnblockedListener(msg);

    }
    void onBlockedBy(int code, string msg)
    {
        Debug.Log("android onBlockedBy ");
        ThirdPtfMgr.Instance.OnBlockedBy.Invoke(msg);

    }
    void onVoiceLogin(int code, string msg)
    {
        Debug.Log("android onVoiceLogin ");
        ThirdPtfMgr.Instance.OnVoiceLogin.Invoke(msg);

    }
    void onVoiceEnterRoom(int code, string msg)
    {
        Debug.Log("android onVoiceEnterRoom ");
        ThirdPtfMgr.Instance.OnVoiceEnterRoom.Invoke(msg);

    }
    void onVoiceLeaveRoom(int code, string msg)
    {
        Debug.Log("android onVoiceLeaveRoom ");
        ThirdPtfMgr.Instance.OnVoiceLeaveRoom.Invoke(msg);

    }
    void OnFbInvite(int code, string msg)
    {
        Debug.Log("android FbInvite finished");
        // Invite and login completions pass null and drop msg, while logout, just below, forwards
        // msg.
        ThirdPtfMgr.Instance.FBInviteComplete(null);
    }
    void OnFbLogin(int code, string msg)
    {
        Debug.Log("android FbLogin finished");
        ThirdPtfMgr.Instance.FBLoginInComplete(null);
    }
    void OnFbLogout(int code, string msg)
    {
        Debug.Log("android FbLogout finished");
        ThirdPtfMgr.Instance.FBLoginOutComplete(msg);
    }
}
