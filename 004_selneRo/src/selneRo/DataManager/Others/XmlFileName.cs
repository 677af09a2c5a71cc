namespace selneRo.DataManager.Others
{
    /// <summary>
    /// The language tables XmlDataManager reads: configs/&lt;lang&gt;/&lt;name&gt;_&lt;lang&gt;.xml.
    /// </summary>
    public enum XmlFileName
    {
        WeChatShareData,
        QQShare,
        EverydayAwardXml,
        AccumulateAward,
        MonthSignAward,
        SkillDescription,
        LoadingTips,
    }
}
