/*
 * Thin wrappers over static methods of an Android Java class, created when QRCoder is first used.
 * GetGameFlag is the one method that returns a fixed string without calling Java.
 */
using UnityEngine;

public class QRCoder {
	private static AndroidJavaClass klass = new AndroidJavaClass("com.dw.Unity.SysServerMgr");

    public static string GetGameFlag()
    {
		return "norbevo_game_hero";
    }

	public static void SetRetMsg(string className, string methodName)
	{
		klass.CallStatic("setQRCoderRetMsg", className, methodName);
	}
	
	public static string CreateQRImage(string aVeryLongURL, int qrcodeImageDimension)
	{
		string ret = klass.CallStatic<string>("createQRImage", aVeryLongURL, qrcodeImageDimension);

		return ret;
	}

    /// <summary>
    /// Returns true only when the Java call returns 1.
    /// </summary>
    public static bool OpenQRCoder()
	{
		int state = klass.CallStatic<int>("openQRCoder", 0);

	    return state == 1;
	}
}
