using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.DataManager.Item;

namespace selneRo.DataManager.Item
{
    /// <summary>
    /// One shop tab's layout: the item ids of each row (row by row, column by column), the tab
    /// they belong to and the hero they are for (0: every hero).
    /// </summary>
    public class BattleShowListData
    {
        public ShopItemData.ShopItemClass belongItemType;
        public int BelongID;
        private List<List<int>> m_Rows = new List<List<int>>();

        /// <summary>
        /// The ids of a row; null past the last row.
        /// </summary>
        public IList<int> this[int row]
        {
            get { return (row < 0 || row >= m_Rows.Count) ? null : m_Rows[row]; }
        }

        /// <summary>
        /// Reads "id,id|id,id": rows split by '|', columns by ','.
        /// </summary>
        public void ParseRows(string rows)
        {
            m_Rows.Clear();
            if (string.IsNullOrEmpty(rows))
                return;
            foreach (string row in rows.Split('|'))
            {
                List<int> ids = new List<int>();
                foreach (string id in row.Split(','))
                {
                    if (id.Trim().Length > 0)
                        ids.Add(System.Convert.ToInt32(id));
                }
                m_Rows.Add(ids);
            }
        }

        public bool Contains(int itemID)
        {
            for (int i = 0; i < m_Rows.Count; ++i)
            {
                if (m_Rows[i].Contains(itemID))
                    return true;
            }
            return false;
        }
    }
}
