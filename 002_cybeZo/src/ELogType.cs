/*
 * Log type values: none, system or custom, numbered from zero.
 */
using UnityEngine;

/// <summary>
/// 日志类型
/// </summary>
[System.Reflection.Obfuscation(Exclude = true)]
public enum ELogType
{
    LogType_None = 0,
    LogType_System,
    LogType_Custom,
}
