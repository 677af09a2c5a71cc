/*
 * Asset and bundle declarations: AssetInfo_t holds a file name, an extension and int flags, and
 * the enums give bundle and asset flags, file extension kinds, asset categories, load states and
 * file operations. BundleFlag_e values are single bits from 1 to 64, so they combine with bitwise
 * OR. Both state enums use the values 0, 1 and 2.
 */
using System;

public struct AssetInfo_t
{
    public string m_file;
    public string m_extension;
    public int m_flags;
}

[Flags]
[System.Reflection.Obfuscation(Exclude = true)]
public enum BundleFlag_e
{
    KeepInResources = 1,
    UnCompress = 1 << 1,
    Resident = 1 << 2,
    AllowDuplicateNames = 1 << 3,
    UnCompleteAsset = 1 << 4,
    InExtraIfs = 1 << 5,
    Scenes = 1 << 6,
};

[Flags]
[System.Reflection.Obfuscation(Exclude = true)]
public enum AssetFlag_e
{
    KeepInResources = 1,
};

[System.Reflection.Obfuscation(Exclude = true)]
public enum ExtFlag_e
{
    /// <summary>
    /// Unknown extensions map to 0, and each later kind counts upward from 1.
    /// </summary>
    Ext_unknown = 0,
    Ext_txt,
    Ext_bytes,
    Ext_anim,
    Ext_controller,
    Ext_ini,
    Ext_asset,
    Ext_prefab,
    Ext_xml,
    Ext_cginc,
    Ext_shader,
    Ext_mat,
};

[System.Reflection.Obfuscation(Exclude = true)]
public enum AssetType_e
{
    BattleScene,
    Numeric,
    Audio,
    UIForm,
    UIPrefab,
    UI3DImage,
    UISprite,
}
/// <summary>
/// 资源加载状态
/// </summary>
[Flags]
[System.Reflection.Obfuscation(Exclude = true)]
public enum AssetState_e
{
    Unload = 0,
    Loading = 1,
    Loaded = 2,
}
[Flags]
[System.Reflection.Obfuscation(Exclude = true)]
public enum AssetBundleState_e
{
    Unload = 0,
    Loading = 1,
    Loaded = 2,
}

public enum FileOperation_e
{
    ReadFile,
    WriteFile,
    DeleteFile,
    CreateDirectory,
    DeleteDirectory,
}
