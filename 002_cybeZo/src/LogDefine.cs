/// <summary>
/// ObjAmbig is a bit mask whose All (3) equals U3dObj|NetObj, and ELog's categories end in Max (7).
/// </summary>
[System.Reflection.Obfuscation(Exclude = true)]
public enum ObjAmbig
{
    None = 0x00,
    U3dObj = 0x01,
    NetObj = 0x02,
    All = 0x03,
}

[System.Reflection.Obfuscation(Exclude = true)]
public enum ELog
{
    Normal = 0,
    Msg = 1,
    Actor = 2,
    Rvo = 3,
    Skill = 4,
    Motion = 5,
    Misc = 6,
    Max,
}
