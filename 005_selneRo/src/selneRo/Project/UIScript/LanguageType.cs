namespace selneRo.Project.UIScript
{
    /// <summary>
    /// Language setting as stored under "LanguageType": 0 means none saved (the device decides),
    /// 1 to 5 are simplified Chinese, traditional Chinese, English, Korean and Japanese.
    /// The LANGUAGETYPE_ names are the spelling the logic code uses for the same values.
    /// </summary>
    public enum LanguageType
    {
        LANGUAGETYPE_DEFAULT = 0,
        LanguageType_ZH = 1,
        LanguageType_TW = 2,
        LanguageType_NGUI_Internation = 3,
        LanguageType_KR = 4,
        LanguageType_JP = 5,

        LANGUAGETYPE_CN = LanguageType_ZH,
        LANGUAGETYPE_TW = LanguageType_TW,
        LANGUAGETYPE_EN = LanguageType_NGUI_Internation,
        LANGUAGETYPE_KR = LanguageType_KR,
        LANGUAGETYPE_JP = LanguageType_JP,
    }
}
