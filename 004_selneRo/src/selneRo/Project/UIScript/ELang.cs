namespace selneRo.Project.UIScript
{
    /// <summary>
    /// Language ids as LanguageManager.GetCurLanguageId returns them (the LanguageType values).
    /// </summary>
    public enum ELang
    {
        kr = LanguageType.LanguageType_KR,
        jp = LanguageType.LanguageType_JP,
    }
}
