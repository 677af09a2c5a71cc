using UnityEngine;


public class ThirdPtf : MonoBehaviour {

    private const string SDK_JAVA_CLASS = "com.channel.sdk.ThirdPtf";
    private const string SDK_JAVA_VOICE_CLASS = "com.dw.Unity.GotyeMgr";

#if UNITY_ANDROID
	private static void callSdkApi(string c, string apiName, params object[] args) {
		using (AndroidJavaClass cls = new AndroidJavaClass(c)) {
			cls.CallStatic(apiName, args);
		}
	}
#endif


    //初始化SDK，该接口传入登录DLLib服务器的地址及端口，参数为服务器内外两组配置(必须调用此方法)
    public static void SetPhpIpPort(string ip, string port)
    {
#if UNITY_ANDROID
		callSdkApi(SDK_JAVA_CLASS, "SetPhpIpPort", ip, port);
#endif
    }


    //获取登录DL服务器地址(登录服务器ip, 和SetPhpIpPort调用后并不是马上更改的，下次游戏启动生效。只能返回上一次保存的地址)
    public static string GetLoginIp()
    {

#if UNITY_IPHONE
		return "";
#endif

#if UNITY_ANDROID
		using (AndroidJavaClass cls = new AndroidJavaClass(SDK_JAVA_CLASS))
		{
			return cls.CallStatic<string>("GetLoginIp");
		}
#endif

        return "";
    }


    //获取登录服务器端口(登录服务器port, 和SetPhpIpPort调用后并不是马上更改的，下次游戏启动生效。只能返回上一次保存的端口)
    public static string GetLoginPort()
    {
#if UNITY_IPHONE
		return "";
#endif

#if UNITY_ANDROID
		using (AndroidJavaClass cls = new AndroidJavaClass(SDK_JAVA_CLASS))
		{
			return cls.CallStatic<string>("GetLoginPort");
		}
#endif

        return "";
    }


    //初始化SDK，游戏每次启动初始化一次(必须调用此方法)
    public static void SDKInit()
    {

#if UNITY_ANDROID
		callSdkApi(SDK_JAVA_CLASS, "SDKInit");
#endif
    }


    //退出SDK
    public static void exitSDK()
    {

#if UNITY_ANDROID
		callSdkApi(SDK_JAVA_CLASS, "exitSDK");
#endif
    }


    //打开登录界面
    public static void ShowLoginView()
    {

#if UNITY_ANDROID
		callSdkApi(SDK_JAVA_CLASS, "ShowloginView");
#endif
    }

   
    //设置自动旋转(考虑美国市场多方向支持时做支持)
    public static void SetAutoRotation(bool isAuto)
    {

#if UNITY_ANDROID
		callSdkApi(SDK_JAVA_CLASS, "SetAutoRotation", isAuto);
#endif
    }


    //显示悬浮窗
    public static void ShowToolBar(int place, bool isUseOld)
    {
#if UNITY_ANDROID
		callSdkApi(SDK_JAVA_CLASS, "ShowToolBar", place, isUseOld);
#endif
    }


    //隐藏悬浮窗
    public static void HideToolBar()
    {

#if UNITY_ANDROID
		callSdkApi(SDK_JAVA_CLASS, "HideToolBar");
#endif
    }


    //注销接口，如果有提供可直接调用
    public static void LogOut()
    {

#if UNITY_ANDROID
		callSdkApi(SDK_JAVA_CLASS, "LogOut");
#endif
    }


    //获取渠道类型，0:GOOGLE 1:AMAZON
    public static int GetChannelType()
    {

#if UNITY_IPHONE
		return 0;

#endif

#if UNITY_ANDROID
		using (AndroidJavaClass cls = new AndroidJavaClass(SDK_JAVA_CLASS))
		{
			return cls.CallStatic<int>("GetChannelType");
		}
#endif

        return 0;
    }


    //上报 Type为需要上报数据所对应的键值,Data为对应的值,
    public static void SubmitExtendData(string Type, string Data)
    {

#if UNITY_ANDROID
		callSdkApi(SDK_JAVA_CLASS, "submitExtendData", Type, Data);
#endif
    }


    // 支付
    public static void Purchase(string Data)
    {
#if UNITY_ANDROID
		callSdkApi(SDK_JAVA_CLASS, "Purchase", Data);
#endif
    }


  
    // 韩服WX
    public static void SendImgToWx(string name, string text, string imgPath)
    {
#if UNITY_ANDROID
		using (AndroidJavaClass cls = new AndroidJavaClass("com.channel.sdk.WxMgr"))
		{
			cls.CallStatic ("SendImgToWx", name, text, imgPath);
		}
#endif
    }


    // 复制邀请码
    public static void CopyInviteCode(string code)
    {
#if UNITY_ANDROID
		using (AndroidJavaClass cls = new AndroidJavaClass("com.channel.sdk.WxMgr"))
		{
			cls.CallStatic ("CopyInviteCode", code);
		}
#endif
    }


    // 韩服WX 链接
    public static void SendLinkToWx(string url, string imgpath, string title, string desc)
    {
#if UNITY_ANDROID
		using (AndroidJavaClass cls = new AndroidJavaClass("com.channel.sdk.WxMgr"))
		{
			cls.CallStatic ("SendLinkToWx", url, imgpath, title, desc);
		}
#endif
    }


    public static void SaveImageToAlbum(string imgpath)
    {
#if UNITY_ANDROID
		using (AndroidJavaClass cls = new AndroidJavaClass("com.channel.sdk.WxMgr"))
		{
			cls.CallStatic ("SaveImageToAlbum", imgpath);
		}
#endif
    }


    public static void ShowHelp()
    {
#if UNITY_ANDROID
		callSdkApi(SDK_JAVA_CLASS, "ShowHelp");
#endif
    }


    // 韩服fb登陆
    public static void FBLogin()
    {
#if UNITY_ANDROID
		callSdkApi(SDK_JAVA_CLASS, "FBLogin");
#endif
    }


    // 帐户绑定
    public static void AccountBind()
    {
#if UNITY_ANDROID
		callSdkApi(SDK_JAVA_CLASS, "AccountBind");
#endif
    }


    // 登出google
    public static void GoogleLogout()
    {
#if UNITY_ANDROID
		callSdkApi(SDK_JAVA_CLASS, "GoogleLogOut");
#endif
    }


    // 登出fb
    public static void FBLogOut()
    {
#if UNITY_ANDROID
		callSdkApi(SDK_JAVA_CLASS, "FBLogOut");
#endif
    }


    // FB 邀请
    public static void FBInvite(string url, string urlImg)
    {
#if UNITY_ANDROID
		callSdkApi(SDK_JAVA_CLASS, "FBInvite", url, urlImg);
#endif
    }


    //FB 获取已邀请好友列表
    public static void FBGetInivtedFrinedList()
    {
    }


    //FB 获取已玩好友列表
    public static void _FBGetPlayedFriendList()
    {
#if UNITY_ANDROID
		callSdkApi(SDK_JAVA_CLASS, "FBGetPlayedFriendList");
#endif
    }



    // APIrconnect AfreecaTv
    public static void AfreecaTv_setclan()
    {
#if UNITY_ANDROID
		callSdkApi(SDK_JAVA_CLASS, "AfreecaTv_setclan");
#endif
    }


    // APIrconnect AfreecaTv
    public static void AfreecaTv_reqgitf(string award_type, string award_cnt)
    {
#if UNITY_ANDROID
		callSdkApi(SDK_JAVA_CLASS, "AfreecaTv_reqgitf", award_type, award_cnt);
#endif
    }


    //新角色创建
    public static void EventNotifyCreateChar(string accountid, string accountname, string serverid)
    {
#if UNITY_ANDROID
        callSdkApi(SDK_JAVA_CLASS, "EventNotifyCreateChar", accountid, accountname, serverid);
#endif
    }


    //角色登录
    public static void EventNotifyLoginChar(string accountid, string accountname, string serverid, string levelid)
    {
#if UNITY_ANDROID
        callSdkApi(
            SDK_JAVA_CLASS, "EventNotifyLoginChar", accountid, accountname, serverid, levelid);
#endif
    }


    //角色登出
    public static void EventNotifyLogoutChar(string accountid)
    {
#if UNITY_ANDROID
        callSdkApi(SDK_JAVA_CLASS, "EventNotifyLogoutChar", accountid);
#endif
    }


    //角色等级提升
    public static void EventNotifyLevelUpChar(string accountid, string level)
    {
#if UNITY_ANDROID
        callSdkApi(SDK_JAVA_CLASS, "EventNotifyLevelUpChar", accountid, level);
#endif
    }


    // 打点事件
    public static void EventNotifyCustom(string identy, int value)
    {
#if UNITY_ANDROID
        callSdkApi(SDK_JAVA_CLASS, "EventNotifyCustom", identy, value);
#endif
    }

    // 显示评论
    public static void ShowEvaluate()
    {
#if UNITY_ANDROID
        callSdkApi(SDK_JAVA_CLASS, "ShowEvaluate");
#endif
    }


    // 上报1个排行榜分数
    public static void ReportScore(string id, long value)
    {
#if UNITY_ANDROID
        callSdkApi(SDK_JAVA_CLASS, "ReportScore", id, value);
#endif
    }


    // 上报1个成就
    public static void ReportProgress(string id, int value)
    {
#if UNITY_ANDROID
        callSdkApi(SDK_JAVA_CLASS, "ReportProgress", id, value);
#endif
    }


    // 保存语言
    public static void SetLanguage(string lan)
    {
#if UNITY_ANDROID
        callSdkApi(SDK_JAVA_CLASS, "SetLanguage", lan);
#endif
    }


    // 获取上一次保存的游戏语言
    public static string GetLocLanguage()
    {
#if UNITY_ANDROID
        using (AndroidJavaClass cls = new AndroidJavaClass(SDK_JAVA_CLASS))
        {
            return cls.CallStatic<string>("GetLocLanguage");
        }
#endif
        return "";
    }


    // 获取sdk语言
    public static string GetSdkLanguage()
    {
#if UNITY_ANDROID
        using (AndroidJavaClass cls = new AndroidJavaClass(SDK_JAVA_CLASS))
        {
            return cls.CallStatic<string>("GetSdkLanguage");
        }
#endif
        return "";
    }



    //--------------------- voice
    public class VoiceHelper
    {
        public static void Init()
        {
            #if UNITY_ANDROID
	        callSdkApi(SDK_JAVA_VOICE_CLASS, "Init");
            #endif
        }

        public static void Login(string userId)
        {
#if UNITY_ANDROID
	        callSdkApi(SDK_JAVA_VOICE_CLASS, "Login", userId);
            #endif
        }

        public static void Logout()
        {
            #if UNITY_ANDROID
	        callSdkApi(SDK_JAVA_VOICE_CLASS, "Logout");
            #endif
        }

        public static void EnterRoom(long roomId)
        {
            #if UNITY_ANDROID
	        callSdkApi(SDK_JAVA_VOICE_CLASS, "EnterRoom", roomId);
            #endif
        }

        public static void LeaveRoom()
        {
            #if UNITY_ANDROID
	        callSdkApi(SDK_JAVA_VOICE_CLASS, "LeaveRoom");
            #endif
        }

        public static void StartTalk(bool bRealTime)
        {
            #if UNITY_ANDROID
	        callSdkApi(SDK_JAVA_VOICE_CLASS, "StartTalk", bRealTime);
            #endif
        }

        public static void StopTalk()
        {
            #if UNITY_ANDROID
	        callSdkApi(SDK_JAVA_VOICE_CLASS, "StopTalk");
            #endif
        }

        public static void ReqRoomList()
        {
            #if UNITY_ANDROID
	        callSdkApi(SDK_JAVA_VOICE_CLASS, "ReqRoomList");
            #endif
        }

        public static void ReqBlockList()
        {
            #if UNITY_ANDROID
	        callSdkApi(SDK_JAVA_VOICE_CLASS, "ReqBlockList");
            #endif
        }

        public static void OnlyWifiDownload(bool enable)
        {
            #if UNITY_ANDROID
	        callSdkApi(SDK_JAVA_VOICE_CLASS, "OnlyWifiDownload", enable);
            #endif
        }

        public static void StopPlay()
        {
            #if UNITY_ANDROID
	        callSdkApi(SDK_JAVA_VOICE_CLASS, "StopPlay");
            #endif
        }

        public static void Block(string userId)
        {
            #if UNITY_ANDROID
	        callSdkApi(SDK_JAVA_VOICE_CLASS, "Block", userId);
            #endif
        }

        public static void Unblock(string userId)
        {
            #if UNITY_ANDROID
	        callSdkApi(SDK_JAVA_VOICE_CLASS, "Unblock", userId);
            #endif
        }

        public static void BlockBy(string userId)
        {
            #if UNITY_ANDROID
	        callSdkApi(SDK_JAVA_VOICE_CLASS, "BlockBy", userId);
            #endif
        }

        public static void UpdateFriends(string userIds)
        {
            #if UNITY_ANDROID
	        callSdkApi(SDK_JAVA_VOICE_CLASS, "UpdateFriends", userIds);
            #endif
        }
    }
}
