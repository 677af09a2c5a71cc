namespace selneRo.DataManager.Others
{
    /// <summary>
    /// Makes the row object for a language table; null for a table whose rows are not known here.
    /// </summary>
    public static class XmlDataCreator
    {
        public static XmlData CreateXmlData(XmlFileName fileName)
        {
            switch (fileName)
            {
                case XmlFileName.WeChatShareData:
                case XmlFileName.QQShare:
                    return new WeChatShareData();
                case XmlFileName.EverydayAwardXml:
                    return new EverydayAwardData();
                case XmlFileName.AccumulateAward:
                    return new AccumulateAwardData();
                case XmlFileName.MonthSignAward:
                    return new MonthAwardData();
                case XmlFileName.SkillDescription:
                    return new SkillDescData();
                default:
                    return null;
            }
        }
    }
}
