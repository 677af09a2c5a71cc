using System;
using System.Collections.Generic;
using System.Xml;
using cybeZo.Helper;

namespace selneRo.Project.Assets.Scripts.Prop.GameProp
{
    /// <summary>
    /// A prop of the item table: its id, class, name, icon and quality, and where an instance of it
    /// sits (bag, slot, count).
    /// </summary>
    public abstract class AbstractProp
    {
        public int ID;
        public PropClassType ClassType;
        public int SubClass;
        public string Name = string.Empty;
        public string Description = string.Empty;
        public string Icon = string.Empty;
        public int Quality;
        public int ConsumeItemID;
        public int InstanceID;
        public int BagType;
        public int BagId;
        public int Count;

        /// <summary>
        /// Reads the shared columns of a table row; false for a row without an id.
        /// </summary>
        public virtual bool LoadFromXML(XmlNode node)
        {
            ID = (int)XMLDataHelper.Parse(node, "ID", 0);
            if (ID == 0)
                return false;
            ClassType = (PropClassType)(int)XMLDataHelper.Parse(node, "Class", 0);
            SubClass = (int)XMLDataHelper.Parse(node, "SubClass", 0);
            Name = (string)XMLDataHelper.Parse(node, "Name", string.Empty);
            Description = (string)XMLDataHelper.Parse(node, "Description", string.Empty);
            Icon = (string)XMLDataHelper.Parse(node, "Icon", string.Empty);
            Quality = (int)XMLDataHelper.Parse(node, "Quality", 0);
            ConsumeItemID = (int)XMLDataHelper.Parse(node, "ConsumeItemID", 0);
            return true;
        }
    }
}
