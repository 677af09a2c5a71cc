using System.Collections.Generic;
using System.Xml;

namespace selneRo.DataManager.Others
{
    /// <summary>
    /// A skill's description row: its attributes (Attr1…, Attr2…, read while AttrNStringID is
    /// there), each with a value for levels 1 to 4 and two added values, and the names of the two
    /// added columns.
    /// </summary>
    public class SkillDescData : XmlData
    {
        /// <summary>
        /// One attribute of the skill: the string id of its name and its values.
        /// </summary>
        public class AttrData
        {
            public int AttrStringID;
            public string[] LevelValues = new string[4];
            public string Add1;
            public string Add2;

            /// <summary>
            /// The value at level 1 to 4; empty outside them.
            /// </summary>
            public string GetLevelValue(int level)
            {
                if (level < 1 || level > LevelValues.Length)
                {
                    return string.Empty;
                }
                return LevelValues[level - 1];
            }
        }

        public int Add1StringID;
        public int Add2StringID;
        public List<AttrData> AttrDataList = new List<AttrData>();

        protected override bool _Load(XmlNode node)
        {
            Add1StringID = _Int(node, "Add1StringID");
            Add2StringID = _Int(node, "Add2StringID");
            AttrDataList.Clear();
            for (int i = 1; node.Attributes["Attr" + i + "StringID"] != null; ++i)
            {
                string prefix = "Attr" + i;
                AttrData attr = new AttrData();
                attr.AttrStringID = _Int(node, prefix + "StringID");
                for (int level = 1; level <= attr.LevelValues.Length; ++level)
                {
                    attr.LevelValues[level - 1] = _Str(node, prefix + "Lv" + level);
                }
                attr.Add1 = _Str(node, prefix + "Add1");
                attr.Add2 = _Str(node, prefix + "Add2");
                AttrDataList.Add(attr);
            }
            return true;
        }
    }
}
