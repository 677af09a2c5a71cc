using System.Xml;

namespace selneRo.DataManager.Others
{
    /// <summary>
    /// The reward for signing in on that many days; TimeLimit above 0 makes the item expire.
    /// </summary>
    public class AccumulateAwardData : XmlData
    {
        public int Day;
        public int ItemID;
        public int Num;
        public int TimeLimit;

        protected override bool _Load(XmlNode node)
        {
            Day = _Int(node, "Day");
            ItemID = _Int(node, "ItemID");
            Num = _Int(node, "Num");
            TimeLimit = _Int(node, "TimeLimit");
            return true;
        }
    }
}
