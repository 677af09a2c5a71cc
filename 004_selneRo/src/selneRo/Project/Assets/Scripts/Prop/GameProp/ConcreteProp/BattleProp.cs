using System;
using System.Collections.Generic;
using System.Xml;
using cybeZo.Helper;

namespace selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp
{
    /// <summary>
    /// A row of the prop table with what the battle and the store read: level, the hero it belongs
    /// to, its model, prices, the skill using it casts and the attribute modifiers it grants ("id|id|…").
    /// </summary>
    public class BattleProp : AbstractProp
    {
        public int SpellLevel;
        public int UserHero;
        public string strMdl = string.Empty;
        public int SellMoney;
        public int BuyMoney;
        public int UseSkillID;

        private List<int> m_Modifiers = new List<int>();

        public List<int> Modifiers()
        {
            return m_Modifiers;
        }

        public override bool LoadFromXML(XmlNode node)
        {
            if (!base.LoadFromXML(node))
                return false;
            SpellLevel = (int)XMLDataHelper.Parse(node, "SpellLevel", 0);
            UserHero = (int)XMLDataHelper.Parse(node, "UserHero", 0);
            strMdl = (string)XMLDataHelper.Parse(node, "Model", string.Empty);
            SellMoney = (int)XMLDataHelper.Parse(node, "SellMoney", 0);
            BuyMoney = (int)XMLDataHelper.Parse(node, "BuyMoney", 0);
            UseSkillID = (int)XMLDataHelper.Parse(node, "UseSkill", 0);
            m_Modifiers.Clear();
            string modifiers = (string)XMLDataHelper.Parse(node, "Modifiers", string.Empty);
            foreach (string part in modifiers.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int id;
                if (int.TryParse(part, out id) && id != 0)
                    m_Modifiers.Add(id);
            }
            return true;
        }
    }
}
