using System.Xml;

namespace selneRo.DataManager.Others
{
    /// <summary>The award of one day of the month sign-in (Sign is 1 once signed).</summary>
    public class MonthAwardData : XmlData
    {
        public int Month;
        public int Day;
        public int ItemID;
        public int Num;
        public int TimeLimit;
        public int Sign;

        protected override bool _Load(XmlNode node)
        {
            Month = _Int(node, "Month");
            Day = _Int(node, "Day");
            ItemID = _Int(node, "ItemID");
            Num = _Int(node, "Num");
            TimeLimit = _Int(node, "TimeLimit");
            return true;
        }
    }
}
