// Stand-in for the device's photo picker (the photo calls of the Java class com.dw.Unity.SysServerMgr that the client's
// SysServer calls through the Java bridge), which is not in the repo: the device's gallery holds one blank picture, and
// the user picks it.
using System.IO;
using UnityEngine;

namespace GameServer
{
    /// <summary>
    /// setSysServerRetMsg names the scene object and method the device answers; openSelectPhotoView opens the picker
    /// (0: opened), the user picks the gallery's picture and the device calls that method back with the picture kept
    /// for getPhotoImgPath, which gives its file ("" before a pick). Other calls of the class are left as an absent
    /// device answers them.
    /// </summary>
    public static class DevicePhotos
    {
        public const string JavaClass = "com.dw.Unity.SysServerMgr";

        private static string s_object = string.Empty;
        private static string s_method = string.Empty;
        private static string s_picked = string.Empty;

        /// <summary>
        /// Puts the picker on the Java bridge (the server's start does).
        /// </summary>
        public static void Attach()
        {
            Detach();
            AndroidJavaObject.Called += _OnCall;
            AndroidJavaObject.Answering += _OnAnswer;
        }

        public static void Detach()
        {
            AndroidJavaObject.Called -= _OnCall;
            AndroidJavaObject.Answering -= _OnAnswer;
            s_object = s_method = s_picked = string.Empty;
        }

        private static void _OnCall(string javaClass, string method, object[] args)
        {
            if (javaClass == JavaClass && method == "setSysServerRetMsg" && args.Length == 2)
            {
                s_object = (string)args[0];
                s_method = (string)args[1];
            }
        }

        private static object _OnAnswer(string javaClass, string method, object[] args)
        {
            if (javaClass != JavaClass)
            {
                return null;
            }
            if (method == "getPhotoImgPath")
            {
                return s_picked;
            }
            if (method != "openSelectPhotoView")
            {
                return null;
            }
            s_picked = Path.Combine(Application.temporaryCachePath, "DCIM", "photo.png");
            Directory.CreateDirectory(Path.GetDirectoryName(s_picked));
            File.WriteAllBytes(s_picked, new Texture2D(132, 132).EncodeToPNG());
            GameObject target = GameObject.Find(s_object);
            if (target != null)
            {
                target.SendMessage(s_method, "ok", SendMessageOptions.DontRequireReceiver);
            }
            return 0;
        }
    }
}
