/*
 * Formats a composite format string with its arguments, then writes the text to Unity's console at
 * log, warning or error level.
 */
using UnityEngine;

public static class Debugger
{
	public static void Log(string str, params object[] args)
	{
		str = string.Format(str, args);
		Debug.Log(str);
	}

	public static void LogWarning(string str, params object[] args)
	{
		str = string.Format(str, args);
		Debug.LogWarning(str);
	}

	public static void LogError(string str, params object[] args)
	{
		str = string.Format(str, args);
		Debug.LogError(str);
	}
}
