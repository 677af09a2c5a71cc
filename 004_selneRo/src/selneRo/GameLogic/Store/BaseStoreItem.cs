using System.Collections.Generic;

namespace selneRo.GameLogic.Store
{
    /// <summary>A store entry with the tags the server gave it (which recommendation pages show it).</summary>
    public class BaseStoreItem
    {
        public enum Tag
        {
            Recommend = 1,
            NewPlayer = 2,
            SecondEligible = 3,
        }

        private List<Tag> m_tags = new List<Tag>();

        public void AddTag(Tag tag)
        {
            if (!m_tags.Contains(tag))
            {
                m_tags.Add(tag);
            }
        }

        public bool IsValidTag(Tag tag)
        {
            return m_tags.Contains(tag);
        }
    }
}
