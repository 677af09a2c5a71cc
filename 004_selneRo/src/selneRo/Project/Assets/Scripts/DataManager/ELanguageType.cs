using selneRo.Project.UIScript;

namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// Language ids as LanguageManager keeps them, named by language (the LanguageType values).
    /// </summary>
    public enum ELanguageType
    {
        ZH_CN = LanguageType.LanguageType_ZH,
        ZH_TW = LanguageType.LanguageType_TW,
        EN = LanguageType.LanguageType_NGUI_Internation,
        KO = LanguageType.LanguageType_KR,
        JP = LanguageType.LanguageType_JP,
    }
}
