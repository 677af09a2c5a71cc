namespace selneRo.Project.UIScript
{
    public class StoreUIDefine
    {
        /// <summary>
        /// Selected is 0 and Highlighted is 1, so reordering changes any stored value.
        /// </summary>
        public enum ItemEvent
        {
            Selected,
            Highlighted
        }

        public enum PageType
        {
            /// <summary>
            /// None is 0, the default value; the values follow declaration order.
            /// </summary>
            None,
            Hero,
            Package,
            Rune,
            Decoration,
            MonthCard,
            Other,
            // The 004 spellings of the pages; the store opens on its first (hero) page.
            RESERVED = None, HERO = Hero, RESERVED_2 = Package, INSCRIPTION = Rune,
            DECORATION = Decoration, MONTH_CARD = MonthCard, RESERVED_3 = Other,
            StoreFoodPage = Hero,
        }
    }
}
