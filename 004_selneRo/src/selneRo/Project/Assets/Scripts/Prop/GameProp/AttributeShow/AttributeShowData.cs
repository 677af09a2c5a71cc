namespace selneRo.Project.Assets.Scripts.Prop.GameProp.AttributeShow
{
    /// <summary>
    /// How an attribute is shown: its name, its icon sprite and whether its value is a percentage.
    /// </summary>
    public class AttributeShowData
    {
        public string ChineseName = string.Empty;
        public string Icon = string.Empty;
        public bool IsPrecent;
    }
}
