namespace selneRo.Project.Assets.Scripts.Prop.GameProp
{
    /// <summary>
    /// Sub classes of decoration props.
    /// </summary>
    public enum PropSubClass_Decoration
    {
        HeadFrame = 1,
        PersonHeadBorder = HeadFrame,
    }
}
