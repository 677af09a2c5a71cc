using UnityEngine;

/// <summary>
/// 框架常量类
/// </summary>
public class AppConst {
    public const bool UsePbc = true;      //PBC
    public const bool UseLpeg = true;     //Lpeg
    public const bool UsePbLua = true;    //Protobuff-lua-gen
    public const bool UseCJson = true;    //CJson
    public const bool UseSproto = true;   //Sproto
    public const bool AutoWrapMode = true;   //AutoWrap

    /// <summary>
    /// Rebuilt on every read as the data path plus "/uLua/", ending in a slash.
    /// </summary>
    public static string uLuaPath {
        get { return Application.dataPath + "/uLua/"; }
    }
}
