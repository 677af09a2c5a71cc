/*
 * Holds one attribute modifier read from an XML node: what it acts on, how it changes the value
 * and by how much. LoadFromXMLNode fills the properties. Their setters are protected, so outside
 * this class and its subclasses the data is read-only once loaded.
 */
namespace galvaTra.DataComponet
{
    using System.Xml;
    using evvaRa;
    using cybeZo.Helper;

    public class AttributeModifierData
    {
        public enum MODIFIER_BASICATTR_TYPE
        {
            NONE = 0,
            MAINATTR = 1,//作用在力量、敏捷、智力上的
            PASSIVE = 2, //作用在主动技能上的
            ONLY_ACTIVE = 3, //只作用于本人的-技能--最终效果会改变技能
            ONLY_PASSIVE = 4, //只作用于本人的-技能--半透明，-最终效果不会改变技能等能力
            ONLY_AUREOLE = 5,//只做用于光环的
        }

        public enum MODIFIER_BASICEFFECT_TYPE
        {
            NONE = 0,
            ATTR = 1,//做用在属性 s_base_data
            SKILL = 2,//作用在技能
            MBET_ADD = ATTR,
            MBET_SKILL = SKILL,
        }

        /// <summary>
        /// The numbers 1 to 3 select the calculation in DataCompentHelper.CreatDataComponet: a flat
        /// amount, a percentage of the base value, or a percentage of the current value. Several
        /// names share the value 1, so ToString on that value may return any of them.
        /// </summary>
        public enum MODIFIER_MODIFY_TYPE
        {
            NONE = 0,
            ADD_VALUE = 1,//绝对值
            BASIC_VALUE_RAT = 2,//基础值百分比
            CUR_VALUE_RAT = 3,//当前值百分比
            // The panels' spellings: an added (base) value, and a percentage of the base value.
            ADDITIONAL = ADD_VALUE,
            BASEVALUE = ADD_VALUE,
            MODIFIER_MODIFY_TYPE_KEYWORD = ADD_VALUE,
            MMT_PRECENT_BASE = BASIC_VALUE_RAT,
        }
        #region Key
        public int ID { get; protected set; }
        /// <summary>
        /// Gets the type.
        /// 多个效果点对应一个改进器，同样的效果同样的ID，有多个效果点id引用该id
        /// 这种情况下能够避免重复计算(根据盗贼天赋同样的改进可能作用多个效果点，而且只能计算一次)
        /// 多个效果点对应一个改进器，改进器的actionIndex共享.弩的改进器1可以作用于多个(弩的伤害和技能，资源只有一个，伤害也是没必要2次计算).
        /// </summary>
        /// <value>The type.</value>
        public MODIFIER_BASICATTR_TYPE Type { get; protected set; }         // = 作用对象是(属性，技能，或者buff)  = MAINATTR,PASSIVE
        public MODIFIER_MODIFY_TYPE ModifyType { get; protected set; }
        public int ModifyTypeValue { get; protected set; }
        public MODIFIER_BASICEFFECT_TYPE EffectType { get; protected set; }
        public float EffectTypeValue { get; protected set; }

 


        #endregion

        public AttributeModifierData()
        {

        }

        public bool LoadFromXMLNode(XmlNode node)
        {
            if (node == null)
            {
                return false;
            }
            
            ID = (int)XMLDataHelper.Parse(node, "ID", 0);
            // A missing or zero ID fails the load before any other attribute is read, so the other
            // properties keep their earlier values.
            if (ID == 0)
            {
                return false;
            }
            // These casts don't check range, so a number with no enum member is stored as it is.
            // The default 0 passed here corresponds to NONE in each enum.
            Type = (MODIFIER_BASICATTR_TYPE)XMLDataHelper.Parse(node, "BasicAttrType", 0);
            ModifyType = (MODIFIER_MODIFY_TYPE)XMLDataHelper.Parse(node, "BasicAttrRoleType", 0);
            ModifyTypeValue = (int)XMLDataHelper.Parse(node, "BasicAttrRoleTypeValue", 0);
            EffectType = (MODIFIER_BASICEFFECT_TYPE)XMLDataHelper.Parse(node, "BasicAttrEffectType", 0);
            EffectTypeValue = (float)XMLDataHelper.Parse(node, "BasicAttrEffectValue", 0.0f);

            return true;
        }
    };
}
