namespace selneRo.GameLogic.Others.GemSystem
{
    /// <summary>A gem kind from the gem table: type, level, the next level and its attribute.</summary>
    public class GemItemInfo
    {
        /// <summary>The same values as the gem list tabs (global GemType): 0 is every type.</summary>
        public enum GemType
        {
            ALL = 0,
            Attack = 1,
            Defend = 2,
            Renew = 3,
            Strong = 4,
        }

        public enum ItemTag
        {
            None = 0,
            Equipped = 1, Equip = 1,
            UnEquipped = 2,
        }

        public int itemID;
        public string name = string.Empty;
        public string icon = string.Empty;
        public int level;
        public GemType type;
        public int nextLevelItemID;
        public GemAttributeInfo attributeInfo = new GemAttributeInfo();

        public bool isMaxLevel
        {
            get { return nextLevelItemID <= 0; }
        }
    }
}
