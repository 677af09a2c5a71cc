namespace selneRo.GameLogic.Others.GemSystem
{
    /// <summary>The attribute a gem adds: which, how much and how (constant or percent).</summary>
    public class GemAttributeInfo
    {
        public enum AddType
        {
            ADD_CONST = 0,
            Percent = 1, RATE = 1,
            Random = 2,
        }

        public int id;
        public string attributeName = string.Empty;
        public float value;
        public AddType addType;
    }
}
