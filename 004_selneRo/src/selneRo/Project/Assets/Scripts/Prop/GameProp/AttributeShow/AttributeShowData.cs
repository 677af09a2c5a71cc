using galvaTra.DataComponet;

namespace selneRo.Project.Assets.Scripts.Prop.GameProp.AttributeShow
{
    /// <summary>
    /// How an attribute is shown: the attribute (a CharactorDataDefine value) and the kind of
    /// change, with its name, icon and whether its value is a percentage.
    /// </summary>
    public class AttributeShowData
    {
        public int AttrType;
        public AttributeModifierData.MODIFIER_MODIFY_TYPE ModifyType;
        public string ChineseName = string.Empty;
        public string Icon = string.Empty;
        public bool IsPrecent;
    }
}
