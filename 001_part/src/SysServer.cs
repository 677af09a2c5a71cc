/*
 * Wraps Android-side services for location, photo selection, local notifications and OBB unzipping
 * behind static methods, alongside empty or fixed-result stubs. The Java class handle is created
 * only on Android and is null elsewhere. Every Java-backed wrapper checks it and falls back to
 * false, 0, an empty string or no action. Location arrives as text through setLocationInfo and is
 * stored in static fields that the getters read.
 */
using UnityEngine;

public class SysServer {
	/// <summary>
	/// Passed to Java as its position number, so member order matters.
	/// </summary>
	public enum RepeatType {
		RepeatType_None,
		RT_EveryDay,
		RepeatType_Week,
		RepeatType_Month,
		RepeatType_Hour,
		RepeatType_min
	};

	private enum OpenSelPhotoState {
		eOpenSelPhotoState_OK			= 0, 
		eOpenSelPhotoState_Fail			= -1,
		eOpenSelPhotoState_Media_Access_Deny	= -2, 
		eOpenSelPhotoState_Media_Remove		= -3,
	}

	#region UNITY_ANDROID
	/// <summary>
	/// Set by initClassLocation during static field initialisation. It is null on every platform
	/// except Android.
	/// </summary>
	private static AndroidJavaClass klassLocation = initClassLocation();
	private static AndroidJavaClass initClassLocation()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			return new AndroidJavaClass("com.dw.Unity.SysServerMgr");
		}
		return null;
	}

	private static long _latitude = 0;
	private static long _longitude = 0;

	public static void SetRetMsg(string className, string methodName)
	{
		if (klassLocation != null)
		{
			klassLocation.CallStatic("setSysServerRetMsg", className, methodName);
		}
	}

	/// <summary>
	/// Expects "lat,lon" with an integer on each side of the first comma, so "31,121" gives 31 and
	/// 121. Text without a comma makes Substring throw, and non-integer text makes Convert.ToInt32
	/// throw.
	/// </summary>
	public static void setLocationInfo(string dataRecv)
    {
        int FlagPos = dataRecv.IndexOf(',');
        string strLat = dataRecv.Substring(0, FlagPos);
        string strLon = dataRecv.Substring(FlagPos + 1);
			
		_latitude = System.Convert.ToInt32(strLat);
		_longitude = System.Convert.ToInt32(strLon);
	}
	
	public static long getLatitude()
	{
		return _latitude;
	}
	
	public static long getLongitude()
	{
		return _longitude;
	}
	
	//请求获取当前地理位置
	public static bool RequestGetLocation()
	{
		bool bRet = (klassLocation != null) ? klassLocation.CallStatic<bool>("RequestGetLocation") : false;
		Debug.Log("RequestGetLocation");
		return bRet;		
	}
	
	public static bool IsLocationServicesEnabled()
	{
		bool bRet = (klassLocation != null) ? klassLocation.CallStatic<bool>("IsLocationServicesEnabled") : false;
		Debug.Log("IsLocationServicesEnabled");
		return bRet;		
	}
	
	public static int OpenSelPhotoView(int tag)
	{
		// Off Android this returns 0, the same value as eOpenSelPhotoState_OK.
		int nRet = (klassLocation == null) ? 0 : klassLocation.CallStatic<int>("openSelectPhotoView", tag);
		Debug.Log("openSelectPhotoView");
		
		return nRet;
	}
	
    public static string GetPhotoImgPath()
    {
		string path = (klassLocation == null) ? string.Empty : klassLocation.CallStatic<string>("getPhotoImgPath");
        Debug.Log("openSelectPhotoView/" + path);
		
		return path;
	}

    public static string GetDeviceToken()
    {
        return string.Empty;
    }

    public static void SetLocalNotification(string text, int hour, int min, int sec, RepeatType type)
    {
		// The int returned by Java is discarded.
		if (klassLocation != null)
			klassLocation.CallStatic<int>("setLocalNotification", text, hour, min, sec, (int)type);
    } 

    public static void CancelAllLocalNotifications()
    {
		if (klassLocation != null)
			klassLocation.CallStatic<int>("cancelAllLocalNotifications");
    }
	
	#endregion

	#region UNITY_IPHONE
	
	public static void OpenAlertAction(string title, string message, string retObj, string actions)
    {
    }
	
	#endregion
	
	public static bool EnableRecord()
	{
		return false;
	}

	public static void StartRecord()
	{
	}

	public static void StopRecord()
	{
	}

	public static void ShareRecord()
	{
	}

	public static bool IsRecording()
	{
		return false;
	}

	public static bool ExistRecord()
	{
		return false;
	}

	#region obb

	public static bool IsUnZipObbOver()
	{
		// Off Android, unzipping reports as finished (true), while IsObbExists reports false.
		bool ret =  (klassLocation == null) ? true : klassLocation.CallStatic<bool>("IsUnZipObbOver");
		return ret;
	}
	
	public static bool IsObbExists()
	{
		bool ret =  (klassLocation != null) ? klassLocation.CallStatic<bool>("IsObbExists") : false;
		return ret;
	}
	
	public static void unZip(string assetName, string outputDirectory)
	{
		if (klassLocation != null)
			klassLocation.CallStatic("unZip", assetName, outputDirectory);
	}
	
	public static void unZipObb(string outputDirectory)
	{
		if (klassLocation != null)
			klassLocation.CallStatic("unZipObb", outputDirectory);
	}
	
	public static void unZipObbAddFile(string name)
	{
		if (klassLocation != null)
			klassLocation.CallStatic("unZipObbAddFile", name);
	}
	
	public static void unZipObbClearFile()
	{
		if (klassLocation != null)
			klassLocation.CallStatic("unZipObbClearFile");
	
	}

	#endregion
}
