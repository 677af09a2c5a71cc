/*
 * Gives static queries about the device: on iOS, native functions linked into the player answer;
 * on Android, static methods on Java classes answer; on other platforms a fixed default is
 * returned. Each public method checks Application.platform itself, so the calls need no set order.
 * The only state shared between calls is the two Java class handles and the cached device-type
 * number. Android storage sizes are divided twice by 1024 before they are returned, and the PSS
 * figure is passed through unchanged.
 */
using System.Runtime.InteropServices;
using UnityEngine;

/// <summary>
/// Every member is static, so there is no per-instance state.
/// </summary>
public class Device
{
    /// <summary>
    /// Each member's position is its numeric value. GetDeviceType casts the native integer straight
    /// to this enum, so inserting, removing or reordering members changes which name a given native
    /// number maps to.
    /// </summary>
    public enum eDeviceType
    {
        Device_Generic,
        Device_iPhone1G,
        Device_iPhone3G,
        Device_iPhone3Gs,
        Apple_IPhone4,
        eDeviceType_iPhone_4S,
        Apple_IPhone5,
        eDeviceType_iPhone_5C,
        Apple_IPhone5s,
        Apple_IPhone6p,
        Apple_IPhone6,
        eDeviceType_Verizon_iPhone_4,
        Device_iPod1G,
        Device_iPod2G,
        eDeviceType_iPod_Touch_3G,
        eDeviceType_iPod_Touch_4G,
        eDeviceType_iPod_Touch_5G,
        Device_iPad1G,
        Apple_IPad2,
        eDeviceType_iPad_2_GSM,
        eDeviceType_iPad_2_CDMA,
        Apple_IPadMini,
        eDeviceType_iPad_mini_2G,
        Apple_IPad3,
        Apple_IPad4,
        Apple_IPadAir,
        eDeviceType_Simulator,
        Apple_IPhone6s,
        Apple_IPhone6sp,
        eDeviceType_iPod_Touch_6G,
        Apple_IPadAir2,
        Apple_IPadMini3,
        Apple_IPadMini4,
        Apple_IPadPro,
        eDeviceType_Apple_TV_2G,
        eDeviceType_Apple_TV_3G,
        eDeviceType_Apple_TV_3GRA,
        eDeviceType_Apple_TV_4G,
        Apple_IPad7,
        Apple_IPad8,
        Apple_IPhone7,
        Apple_IPhone7Plus,
        Apple_IPhone8,
        Apple_IPhone8Plus,
        Apple_IPhoneX,
        Apple_IPadMini5,
        Device_htc,
        Device_kindle,
        Device_motorola,
        Device_Nexus,
        Device_samsung,
        Device_xiaomi,
        Device_Coolpad,
        Device_Huawei,
        Device_Mid,
        Device_Sony,
        Device_LG
    }

    #region UNITY_IPHONE

    /// <summary>
    /// "__Internal" resolves these functions from native code linked into the player itself. Every
    /// wrapper below calls them only after checking that the platform is IPhonePlayer.
    /// </summary>
    [DllImport("__Internal")]
    private static extern string _GetUUID();
    [DllImport("__Internal")]
    private static extern string _GetMacAddress();
    [DllImport("__Internal")]
    private static extern string _GetVersion();
    [DllImport("__Internal")]
    private static extern string _IDFA();
    [DllImport("__Internal")]
    private static extern string _GetIp();
    [DllImport("__Internal")]
    private static extern string _GetPort();
    [DllImport("__Internal")]
    private static extern bool _IsPad();
    [DllImport("__Internal")]
    private static extern int _GetNetworkState();
    [DllImport("__Internal")]
    private static extern string _GetLanguage();
    [DllImport("__Internal")]
    private static extern string _GetCountry();
    [DllImport("__Internal")]
    private static extern int _GetDiskFreeSpace();
    [DllImport("__Internal")]
    private static extern int _GetDeviceType();
    #endregion

    /// <summary>
    /// Created by the static initializer the first time Device is used, on any platform. It serves
    /// the version, IDFA and device-type queries.
    /// </summary>
    private static AndroidJavaClass klass = new AndroidJavaClass("com.dw.Unity.SysServerMgr");
    /// <summary>
    /// A second Java class handle, used by the language, country, CPU and memory queries.
    /// </summary>
    private static AndroidJavaClass klassDeviceMgr = new AndroidJavaClass("com.dw.Unity.DeviceMgr");
    /// <summary>
    /// Cache for GetDeviceTypeId, where -1 means not read yet. Only the iOS path fills it.
    /// </summary>
    private static int _deviceId = -1;

    /// <summary>
    /// Returns the native value on iOS and an empty string elsewhere. getMacAddress and getIp
    /// follow the same pattern.
    /// </summary>
    public static string getUUID()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return _GetUUID();
        }
        return string.Empty;
    }

    public static string getMacAddress()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return _GetMacAddress();
        }
        return string.Empty;
    }

    public static string getVersion()
    {
        // iOS uses the native call; every other platform goes to Android.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return _GetVersion();
        }
        return klass.CallStatic<string>("getVersion");
    }

    /// <summary>
    /// Android is checked first, then iOS. Any other platform gets the fixed literal below instead
    /// of an empty string.
    /// </summary>
    public static string getIDFA()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            return klass.CallStatic<string>("getMac");
        }
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return _IDFA();
        }
        return "1E2DFA89-496A-47FD-9941-DF1FC4E6484A";
    }

    public static string getIp()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return _GetIp();
        }
        return string.Empty;
    }

    /// <summary>
    /// Returns -1 on platforms other than iOS. On iOS, int.TryParse sets nResult to 0 when the
    /// native text is not an integer, so a failed parse gives 0 rather than -1: "8080" gives 8080
    /// and "" gives 0.
    /// </summary>
    public static int getPort()
    {
        int nResult = -1;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            string strResult = _GetPort();
            int.TryParse(strResult, out nResult);
        }
        return nResult;
    }

    public static bool IsPad()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return _IsPad();
        }
        return false;
    }

    /// <summary>
    /// Returns 0 on every platform except iOS, and on iOS returns the native number unchanged.
    /// </summary>
    public static int GetNetworkState()
    {
        int nState = 0;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            nState = _GetNetworkState();
        }
        return nState;
    }

    /// <summary>
    /// Platforms that are neither iOS nor Android, such as the editor, keep the "zh" default.
    /// </summary>
    public static string getLanguage()
    {
        string strLanguage = "zh";
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            strLanguage = _GetLanguage();
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            strLanguage = klassDeviceMgr.CallStatic<string>("GetLanguage");
        }
        return strLanguage;
    }

    /// <summary>
    /// Unlike getLanguage, the fallback here is an empty string.
    /// </summary>
    public static string getCountry()
    {
        string strSystemCountry = string.Empty;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            strSystemCountry = _GetCountry();
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            strSystemCountry = klassDeviceMgr.CallStatic<string>("GetCountry");
        }
        return strSystemCountry;
    }

    /// <summary>
    /// Every platform except iOS, Android included, gets 10000. Only iOS asks the native side.
    /// </summary>
    public static int getDiskFreeSpace()
    {
        int nFreeSpace = 10000;
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            nFreeSpace = _GetDiskFreeSpace();
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            nFreeSpace = 10000;
        }
        return nFreeSpace;
    }

    #region DEVICE INFO

    /// <summary>
    /// On iOS the native integer is cast to eDeviceType and its name is returned. An integer with
    /// no matching member makes ToString return the number itself as text, for example "99". On
    /// Android the Java string is returned as is, so it need not be an eDeviceType name.
    /// </summary>
    public static string GetDeviceType()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return ((eDeviceType)_GetDeviceType()).ToString();
        }
        else if (Application.platform == RuntimePlatform.Android)
        {
            return klass.CallStatic<string>("getDeviceType");
        }
        return eDeviceType.Device_Generic.ToString();
    }

    /// <summary>
    /// Caches the first iOS result so the native call happens once. On other platforms nothing is
    /// cached and 0 comes back on every call. If the native side returned -1, that value would be
    /// stored but still look uncached, so the call would repeat.
    /// </summary>
    public static int GetDeviceTypeId()
    {
        if (_deviceId != -1)
            return _deviceId;

        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _deviceId = _GetDeviceType();
            return _deviceId;
        }
        // 0 matches Device_Generic, the first enum value.
        return 0;

    }

    /// <summary>
    /// The CPU queries below are Android-only. Other platforms get an empty string or 0.
    /// </summary>
    public static string GetCpuName()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            return klassDeviceMgr.CallStatic<string>("GetCpuName");
        }
        return string.Empty;
    }

    public static int GetCpuCoreNum()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            return klassDeviceMgr.CallStatic<int>("GetNumCores");
        }
        return 0;
    }

    /// <summary>
    /// Parses the Java string as a ulong and casts it to int. A null or empty string gives 100 on
    /// Android, and other platforms give 0. DeviceScore.estimateRank divides this value by 1024
    /// with integer division, so the 100 fallback makes its CPU term 0.
    /// </summary>
    public static int GetCpuMaxFre()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            string Max = klassDeviceMgr.CallStatic<string>("GetMaxCpuFreq");
            if (Max != null && Max.Length > 0)
                return (int)(ulong.Parse(Max));
            return 100;
        }
        return 0;
    }

    /// <summary>
    /// Uses the same parsing and fallbacks as GetCpuMaxFre, applied to the current frequency.
    /// </summary>
    public static int GetCpuCurFre()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            string Max = klassDeviceMgr.CallStatic<string>("GetCurCpuFreq");
            if (Max != null && Max.Length > 0)
                return (int)(ulong.Parse(Max));
            return 100;
        }
        return 0;
    }

    /// <summary>
    /// Divides the Java long by 1024 twice, truncating each time: 3000000000 becomes 2929687, then
    /// 2861. DeviceScore caps this figure at 500.
    /// </summary>
    public static long GetRomTotleMemSize()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            long nRet = klassDeviceMgr.CallStatic<long>("GetRomTotleMemSize");
            return nRet / 1024 / 1024;
        }
        return 0;
    }

    /// <summary>
    /// Uses the same two-step division as GetRomTotleMemSize; the two SD queries below do too.
    /// </summary>
    public static long GetRomAvaliableMemSize()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            long nRet = klassDeviceMgr.CallStatic<long>("GetRomAvaliableMemSize");
            return nRet / 1024 / 1024;
        }
        return 0;
    }

    public static long GetSDTotleMemSize()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            long nRet = klassDeviceMgr.CallStatic<long>("GetSDTotleMemSize");
            return nRet / 1024 / 1024;
        }
        return 0;
    }

    public static long GetSDAvaliableMemSize()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            long nRet = klassDeviceMgr.CallStatic<long>("GetSDAvaliableMemSize");
            return nRet / 1024 / 1024;
        }
        return 0;
    }

    /// <summary>
    /// Unlike the size queries above, the PSS value is returned without any division.
    /// </summary>
    public static long GetPssMem()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            long nPss = klassDeviceMgr.CallStatic<long>("GetPssMem");

            return nPss;
        }
        return 0;
    }

    #endregion

}
