using System;
using System.IO;
using System.Text;
using System.Xml;
using UnityEngine;

using cybeZo;
namespace cybeZo
{
    public class FS
    {
        private const string FILE_PREFIX = "file://";

        //游戏资源内路径
        public static string m_dirResIn = "";
        //游戏资源外路径
        public static string m_dirResOut = "";

        public static bool IS_AB = false;
        public static bool IS_TEACHLOAD = false;		// 教程加载标志位

        public static bool IS_LitUpdate = false;
        public static bool IS_OpenDU = true;
        public static string m_strAppInfo = "";
        public static bool BATTLE_CACHE = true;

#if USE_RESOURCECACHE
		public static bool ENABLE_UNLOADASSET = false;
#else
        public static bool ENABLE_UNLOADASSET = true;
#endif
        public static bool ENABLE_GC = true;

        public static bool ENABLE_PoolDispose = true;
        public static bool ENABLE_PoolWashSome = true;
        public static bool ENABLE_UI_LateUpdate = true;

        public static int OBB_COUNT = 0;            // 主obb个数
        public static string PLAT_DIR = GetRuntimePlatformDir();

        public FS()
        {
        }

        static FS()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                m_dirResIn = "jar:file://" + Application.dataPath + "!/assets/Res/";
                m_dirResOut = FILE_PREFIX + Application.persistentDataPath + "/Res/";
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                m_dirResIn = "file:///" + Application.dataPath + "/Raw/Res/";
                m_dirResOut = "file:///" + Application.persistentDataPath + "/Res/";
            }
            else
            {
                m_dirResIn = "file:///" + Application.dataPath + "/EditorAb/EditorRes/";
                m_dirResOut = "file:///" + Application.persistentDataPath + "/Res/";
            }

            string resOutDir = Application.persistentDataPath + "/Res";
            if (!Directory.Exists(resOutDir))
            {
                Directory.CreateDirectory(resOutDir);
            }
            Debug.Log("FS:m_dirResIn=" + m_dirResIn + ";m_dirResOut=" + m_dirResOut);
        }

        public static string m_AssertPathWWW = initAssertPathWWW();
        public static bool is7Z(byte[] properties)
        {
            return properties[0] == 0x5d && properties[1] == 0x00 && properties[2] == 0x00 && properties[3] == 0x40 && properties[4] == 0x00;
        }
        public static byte[] unc7(byte[] content)
        {


            if (false == is7Z(content))
                return content;

            MemoryStream inStream = new MemoryStream(content);
            MemoryStream outStream = new MemoryStream();

            byte[] properties2 = new byte[5];

            inStream.Read(properties2, 0, 5);

            byte[] lb = new byte[4];
            inStream.Read(lb, 0, 4);

            int size = BitConverter.ToInt32(lb, 0);


            SevenZip.Compression.LZMA.Decoder coder = new SevenZip.Compression.LZMA.Decoder();
            coder.SetDecoderProperties(properties2);

            coder.Code(inStream, outStream, inStream.Length, size, null);
            return outStream.ToArray();
        }

        public static UnityEngine.Object LoadConfigInstance(string strPathName)
        {
            return Load<UnityEngine.Object>(strPathName);
        }

        public static UnityEngine.Object LoadbehaviourInstance(string strPathName)
        {
            return Load<UnityEngine.Object>(strPathName);
        }

        public static void ClearResourceABs()
        {
        }
        public static void ClearResourceAB(int i)
        {
        }

        public static byte[] LoadLua(string path)
        {
            return LoadCC_AB(AB_e.AB_shader, path);
        }

        public static byte[] Loadconfigs(string path)
        {
            return LoadCC_AB(AB_e.AB_shader, path);
        }

        public static UnityEngine.Object Loadbehaviour(string path)
        {
            return Load<UnityEngine.Object>(path);
        }

        public static UnityEngine.Object LoadShader(string path, System.Type systemTypeInstance)
        {
            return Load(path, systemTypeInstance);
        }

        public static UnityEngine.Object LoadUI(string path, System.Type systemTypeInstance)
        {
            UnityEngine.Object UI_assetObject = Load(path, systemTypeInstance);
            return UI_assetObject;

        }

        /// <summary>
        /// UI资源加载接口
        /// </summary>
        /// <param name="resourceAddress"></param>
        /// <returns></returns>
        public static UnityEngine.GameObject LoadUI(string resourceAddress)
        {
            return LoadUI(resourceAddress, typeof(UnityEngine.GameObject)) as UnityEngine.GameObject;
        }
        /// <summary>
        /// 预设资源加载接口
        /// </summary>
        /// <param name="resourceAddress">预设路径名</param>
        /// <returns></returns>
        public static UnityEngine.GameObject LoadPrefabFromResources(string resourceAddress)
        {
            return LoadUI(resourceAddress, typeof(UnityEngine.GameObject)) as UnityEngine.GameObject;
        }

        public static byte[] LoadCC_AB(AB_e ab, string path)
        {
            CAsset asset = Singleton<CAssetManager>.instance.GetResource(path, typeof(UnityEngine.Object), AssetType_e.BattleScene, false, false);
            CBinaryObject data = asset.m_content as CBinaryObject;
            if (data == null)
            {
                Debug.LogError(path);
                return null;
            }
            return data.m_data;
        }
        public static System.IO.MemoryStream Loadconfigs_MemoryStream(string strFileName)
        {
            var buf = Loadconfigs(strFileName);
            if (buf == null)
                return null;

            MemoryStream ms = new MemoryStream(buf);

            return ms;
        }



        public static UnityEngine.Object LoadFromResourceAB(AB_e ab, string path, System.Type systemTypeInstance)
        {
            return Load(path, systemTypeInstance);
        }

        public static UnityEngine.Object LoadFromResourceAB(AB_e ab, string path)
        {
            return Load<UnityEngine.Object>(path);
        }

        public static UnityEngine.Object LoadFromAssetBundle(AssetBundle ab, string path)
        {
            return Load(path, typeof(UnityEngine.Object));
        }

        public static T Load<T>(string path) where T : UnityEngine.Object
        {
            return Load(path, typeof(T)) as T;
        }
        public static UnityEngine.Object Load(string path, System.Type systemTypeInstance)
        {
            CAsset asset = Singleton<CAssetManager>.instance.GetResource(path, systemTypeInstance, AssetType_e.BattleScene, false, false);
            return asset.m_content;
        }

        public static UnityEngine.Object[] LoadAll(string path, System.Type systemTypeInstance)
        {
            Debug.Log("FS::LoadAll warning...1 " + path);
            UnityEngine.Object[] objects = UnityEngine.Resources.LoadAll(path, systemTypeInstance);
            return objects;
        }
        public static UnityEngine.Object LoadAssetAtPath(string assetPath, System.Type type)
        {

            return Load(assetPath, type);
        }

        public static void UnloadAsset(UnityEngine.Object assetToUnload)
        {
            UnityEngine.Resources.UnloadAsset(assetToUnload);
        }

        public static UnityEngine.AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation aoOperation = null;
            if (FS.ENABLE_UNLOADASSET)
            {
                aoOperation = Resources.UnloadUnusedAssets();
            }
            return aoOperation;
        }

        /// <summary>
        ///  垃圾收集
        /// </summary>
        public static int GC_Collect()
        {
            if (FS.ENABLE_GC)
            {
                System.GC.Collect();
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// 获取当前平台专属文件夹
        /// </summary>
        /// <returns></returns>
        public static string GetRuntimePlatformDir()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                return "Android/";
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return "Ios/";
            }
            else
            {
                return "Win/";
            }
        }

        public static string initAssertPathWWW()
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                return Application.streamingAssetsPath + "/";
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                return "file:///" + Application.dataPath + "/Raw/";
            }
            else
            {
                return "file:///" + Application.streamingAssetsPath + "/";
            }
        }

        /// <summary>
        /// 读取StreamingAssetsPath文件
        /// </summary>
        public static Stream loadStreamFromStreamingAssetsPath(string filename)
        {
            string filePath = "";
            if (Application.platform == RuntimePlatform.Android)
            {

                filePath = m_AssertPathWWW + filename;
                WWW www1 = new WWW(filePath);
                do
                {

                } while (!www1.isDone);
                if (www1.bytes == null)
                    return null;
                MemoryStream memoryStream1 = new MemoryStream(www1.bytes);
                www1 = null;
                return memoryStream1;
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                filePath = Application.dataPath + "/Raw/" + filename;
            }
            else if (Application.platform == RuntimePlatform.OSXPlayer)
            {
                filePath = Application.dataPath + "/Resources/Data/StreamingAssets/" + filename;
            }
            else
            {
                filePath = Application.dataPath + "/StreamingAssets/" + filename;
            }
            Debug.Log("loadStreamFromStreamingAssetsPath: " + filePath);
            if (System.IO.File.Exists(filePath))
            {
                Byte[] result = System.IO.File.ReadAllBytes(filePath);
                if (result != null)
                {
                    return new MemoryStream(result);
                }
            }
            else
            {
                Debug.Log("File not exist: " + filePath);
            }
            return null;
        }


        /// <summary>
        /// 读取String类型的stream
        /// </summary>
        /// <returns></returns>
        public static string loadBytesFromStreamingAssetsPath(string filename)
        {
            Stream ss = loadStreamFromStreamingAssetsPath(filename);
            if (null == ss)
                return null;
            MemoryStream s = ss as MemoryStream;

            return Encoding.Default.GetString(s.ToArray());
        }

        /// <summary>
        /// 读取xml文件的函数
        /// </summary>
        public static XmlReader loadXmlReaderFromStreamingAssetsPath(string filename)
        {
            Stream s = loadStreamFromStreamingAssetsPath(filename);

            if (null == s)
                return null;
            return XmlReader.Create(s);
        }

        public static XmlNodeList loadXmlNodeListFromStreamingAssetsPath(string filename)
        {
            XmlReader reader = loadXmlReaderFromStreamingAssetsPath(filename);

            XmlDocument xmlDoc = new XmlDocument();

            try
            {
                xmlDoc.Load(reader);
            }
            catch (Exception x)
            {
                Debug.LogError("Error loading " + filename + ":\n " + x);
                return null;
            }
            finally
            {

            }

            XmlNodeList xmlRecordsNodeList = xmlDoc.GetElementsByTagName("RECORDS");

            if (xmlRecordsNodeList == null || xmlRecordsNodeList.Count <= 0)
            {
                Debug.LogError(filename + " failed to find RECORDS node");
                return null;
            }

            return xmlRecordsNodeList;
        }

        /// <summary>
        /// 将utf8字节流转换为字符串
        /// </summary>
        /// <param name="bb"></param>
        /// <returns></returns>
        public static string Utf8ToString(byte[] bb)
        {
            return Encoding.UTF8.GetString(bb);
        }

        private static bool _ParseBoolKey(string key)
        {
            return key == "1" || key.ToLower() == "true";
        }

        /// <summary>
        /// 读取文件的函数
        /// </summary>
        public static void Init()
        {

            string context = loadBytesFromStreamingAssetsPath("AppConfig.txt");
            if (!string.IsNullOrEmpty(context))
            {
                string[] contextLenth = context.Split('\n', '\r');
                for (int i = 0; i < contextLenth.Length; i++)
                {
                    if (string.IsNullOrEmpty(contextLenth[i]))
                    {
                        continue;
                    }
                    string[] keyValue = contextLenth[i].Split('=');

                    if (keyValue[0] == "IS_LitUpdate")
                    {
                        FS.IS_LitUpdate = _ParseBoolKey(keyValue[1]);
                    }
                    else if (keyValue[0] == "IS_OpenDU")
                    {
                        FS.IS_OpenDU = _ParseBoolKey(keyValue[1]);
                    }
                    else if (keyValue[0] == "IS_TEACHLOAD")
                    {
                        FS.IS_TEACHLOAD = _ParseBoolKey(keyValue[1]);
                    }
                    else if (keyValue[0] == "PLAT_DIR")
                    {
                        PLAT_DIR = keyValue[1];
                    }
                    else if (keyValue[0] == "APP_INFO")
                    {
                        FS.m_strAppInfo = keyValue[1];
                    }
                    else if (keyValue[0] == "DOWNTHREAD_NUM")
                    {
                        PlayerPrefs.SetInt("DOWNTHREAD_NUM", Int32.Parse(keyValue[1]));
                    }
                    else if (keyValue[0] == "BATTLE_CACHE")
                    {
                        FS.BATTLE_CACHE = _ParseBoolKey(keyValue[1]);
                    }
                    else if (keyValue[0] == "OBB_COUNT")
                    {
                        int.TryParse(keyValue[1], out FS.OBB_COUNT);
                    }
                    else if (keyValue[0] == "EnableDebug")
                    {
                        DevDebug.s_EnableDebug = _ParseBoolKey(keyValue[1]);
                    }
                }
            }
        }
    }
}
