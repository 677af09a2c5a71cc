namespace selneRo.GameLogic.UILogic
{
    /// <summary>One entry of what a box holds: the prop template and how many.</summary>
    public class BoxItemParam
    {
        public int ItemTemplateID;
        public int ItemCount;
    }
}
