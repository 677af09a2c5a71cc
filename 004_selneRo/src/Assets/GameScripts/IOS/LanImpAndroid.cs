/*
 * Bridges ILanImp calls to static methods of a Java class through Unity's AndroidJavaClass. The
 * constructor binds that class only on Android and swallows any failure, which leaves klass null.
 * When klass is null, every call that goes through klassCallStatic does nothing, and GetMyIP
 * returns an empty string. InitLan runs once per process: it sends the user's charName as the room
 * name, then passes the current Unity activity to the Java initLan.
 */
using UnityEngine;

namespace Assets.GameScripts.IOS
{
    public class LanImpAndroid : selneRo.Others.ILanImp
    {
        private AndroidJavaClass klass = null;
        /// <summary>
        /// Static, so the once-only guard covers every instance. It is set true even when the
        /// Android branch is skipped, so InitLan never retries.
        /// </summary>
        static bool bInit = false;

        public LanImpAndroid()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                try
                {
                    klass = new AndroidJavaClass("com.dw.WLanLink.WLanProxy");
                }
                catch(System.Exception)
                {

                }
            }
        }

        public void InitLan()
        {
            if(bInit)
                return;

            if (Application.platform == RuntimePlatform.Android && klass != null)
            {
                klassCallStatic(klass, "setRoomName", new object[] { cybeZo.TSingleton<selneRo.Project.Assets.Scripts.DataManager.UserData>.GetInstance().charName });
                // The using blocks release the Java class and activity references as soon as
                // initLan returns.
                using (var playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
                {
                    using (var activityObj = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
                    {
                        klassCallStatic(klass, "initLan", new object[] { activityObj });
                    }
                }
            }

            bInit = true;
        }

        /// <summary>
        /// Common path for every Java call except getMyIp. It returns silently when klass is null,
        /// logs the method name, then invokes the static method with args as its argument array.
        /// </summary>
        void klassCallStatic(AndroidJavaClass klass, string methodName, params System.Object[] args)
        {
            if (klass == null)
                return;
            Debug.Log("klassCallStatic:" + methodName + ";args" + args);
            klass.CallStatic(methodName, args);
        }

        public string GetMyIP()
        {
            if (klass != null)
            {
                string IP = klass.CallStatic<string>("getMyIp");
                return IP;
            }

            return string.Empty; 
        }

        /// <summary>
        /// The name the device's room is found by.
        /// </summary>
        public void SetRoomName(string name)
        {
            klassCallStatic(klass, "setRoomName", new object[] { name });
        }

        public void CreateRoom(bool is_hotspot)
        {
            {
				klassCallStatic(klass,"createRoom", new object[] { is_hotspot });
            }
        }

        public void RemoveRoom()
        {
            klassCallStatic(klass, "removeRoom");
        }

        public void StartScanRoom()
        {
            klassCallStatic(klass, "startScanRoom");
        }

        public void StopScanRoom()
        {
            klassCallStatic(klass, "stopScanRoom");
        }

        public void _JoinRoomImp(int index)
        {
            // Existing battle sockets are closed before joining, so any battle connection is
            // dropped whichever room is chosen. This index overload and the name overload below
            // differ only in the argument passed to joinRoom.
            cybeZo.TSingleton<selneRo.Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().CloseSockets((int)DataDefine.EConnected.BattleConnected);
            klassCallStatic(klass, "joinRoom", new object[] { index });
        }

        public void _JoinRoomImp1(string name)
        {
            cybeZo.TSingleton<selneRo.Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().CloseSockets((int)DataDefine.EConnected.BattleConnected);
            klassCallStatic(klass, "joinRoom", new object[] { name });
        }

        public void LeaveRoom()
        {
            klassCallStatic(klass, "leaveRoom");
        }

        public void SetMaxLinkNum(int iMax)
        {
            klassCallStatic(klass, "setMaxLinkNum", new object[] { iMax });
        }

        public void Destroyed()
        {
            klassCallStatic(klass, "destroyed");
        }

        public void SendGroupMessage(string msg)
        {
            klassCallStatic(klass, "sendGroupMessage", new object[] { msg });
        }
    }
}
