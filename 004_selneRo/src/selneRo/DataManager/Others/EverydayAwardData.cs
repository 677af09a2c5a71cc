using System.Xml;

namespace selneRo.DataManager.Others
{
    /// <summary>
    /// The reward of one daily sign-in.
    /// </summary>
    public class EverydayAwardData : XmlData
    {
        public int ItemID;
        public int Num;

        protected override bool _Load(XmlNode node)
        {
            ItemID = _Int(node, "ItemID");
            Num = _Int(node, "Num");
            return true;
        }
    }
}
