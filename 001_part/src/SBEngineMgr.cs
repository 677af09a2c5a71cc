/*
 * Starts and stops an engine through static Java calls, logging each call and returning the start
 * result unchanged.
 */
using UnityEngine;

public class SBEngineMgr {
	private static AndroidJavaClass klass = new AndroidJavaClass("com.dw.Unity.SBEngineMgr");
	
	public static int StartSBEngine()
	{
		int nRet = klass.CallStatic<int>("StartSBEngine");
		
		Debug.Log("StartSBEngine");
		
		return nRet;
	}

	public static void StopSBEngine() {
		
		klass.CallStatic("StopSBEngine");
		
		Debug.Log("StopSBEngine");	
	}
}
