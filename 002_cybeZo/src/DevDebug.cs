using UnityEngine;

/// <summary>
/// Developer logging: Log and LogWarning print only while s_EnableDebug is set (AppConfig
/// EnableDebug, or the GM panel); LogError always prints.
/// </summary>
public static class DevDebug
{
    public static bool s_EnableDebug = false;

    public static void Log(string message)
    {
        if (s_EnableDebug)
        {
            Debug.Log(message);
        }
    }

    public static void LogWarning(string message)
    {
        if (s_EnableDebug)
        {
            Debug.LogWarning(message);
        }
    }

    public static void LogError(string message)
    {
        Debug.LogError(message);
    }
}
