namespace selneRo.Project.Assets.Scripts.Prop.GameProp
{
    /// <summary>
    /// One thing an opened box gave: the prop template and how many.
    /// </summary>
    public class BoxItemParam
    {
        public int ItemTemplateID;
        public int ItemCount;
    }
}
