// Stand-in for the channel SDK's device side (the Java class com.channel.sdk.ThirdPtf that the client calls through
// the Java bridge), which is not in the repo: it answers through the SDK's callback object, as the device's SDK does.
using UnityEngine;

namespace GameServer
{
    /// <summary>
    /// Answers the channel SDK's init (SDKInit) at once with a successful InitSDK callback, sent to the scene object
    /// CallbackObject (ThirdPtfCallBack_Android's OnGameSdkCallback). Nothing else is answered: no channel login, and a
    /// purchase stays unpaid.
    /// </summary>
    public static class ChannelSdk
    {
        public const string JavaClass = "com.channel.sdk.ThirdPtf";
        public const string CallbackObject = "SdkCallBack";

        /// <summary>
        /// Puts the SDK on the Java bridge (the server's start does).
        /// </summary>
        public static void Attach()
        {
            AndroidJavaObject.Called -= _OnCall;
            AndroidJavaObject.Called += _OnCall;
        }

        public static void Detach()
        {
            AndroidJavaObject.Called -= _OnCall;
        }

        private static void _OnCall(string javaClass, string method, object[] args)
        {
            if (javaClass != JavaClass || method != "SDKInit")
            {
                return;
            }
            GameObject callback = GameObject.Find(CallbackObject);
            if (callback != null)
            {
                callback.SendMessage("OnGameSdkCallback", "{\"callbackType\":\"InitSDK\",\"code\":0,\"data\":\"\"}");
            }
        }
    }
}
