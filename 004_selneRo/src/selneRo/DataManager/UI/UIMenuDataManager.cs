/*
 * Keeps every menu row of the table in one list, in file order, and answers each query by
 * filtering that list again. GetMenuList picks one menu's rows and orders them by position;
 * GetMenuDataByFunc returns the first row a predicate accepts. Unlike the other tables, a missing
 * file is not logged and simply leaves the list empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using cybeZo;

namespace selneRo.DataManager.UI
{
    /// <summary>
    /// The menu entries of configs/UIMenu, loaded when first used.
    /// </summary>
    public class UIMenuDataManager : TSingleton<UIMenuDataManager>, IDisposable
    {
        private List<UIMenuData> m_datas = new List<UIMenuData>();

        public UIMenuDataManager()
        {
            MemoryStream memStream = FS.Loadconfigs_MemoryStream("configs/UIMenu");
            if (memStream == null)
            {
                return;
            }
            XmlReader reader = XmlReader.Create(memStream);
            while (reader.Read())
            {
                if ((reader.NodeType == XmlNodeType.Element) && (reader.Name == "RECORD"))
                {
                    UIMenuData data = new UIMenuData();
                    data.ID = Convert.ToInt32(reader["ID"]);
                    data.name = reader["name"] ?? string.Empty;
                    data.menuType = Convert.ToInt32(reader["menuType"]);
                    data.itemType = Convert.ToInt32(reader["itemType"]);
                    data.position = Convert.ToInt32(reader["position"]);
                    m_datas.Add(data);
                }
            }
            reader.Close();
        }

        /// <summary>
        /// The entries of one menu, by position.
        /// </summary>
        public List<UIMenuData> GetMenuList(UIMenuData.MenuType menuType)
        {
            // The enum is cast to int to match the menuType column, so a menu type with no rows
            // gives an empty list, never null.
            List<UIMenuData> list = m_datas.FindAll(data => data.menuType == (int)menuType);
            // Sorting the new list from FindAll leaves m_datas in file order; rows with equal
            // positions may come out in either order.
            list.Sort((a, b) => a.position.CompareTo(b.position));
            return list;
        }

        /// <summary>
        /// The first entry that matches, or null.
        /// </summary>
        public UIMenuData GetMenuDataByFunc(Predicate<UIMenuData> match)
        {
            // Searches in file order; a null predicate throws ArgumentNullException.
            return m_datas.Find(match);
        }

        public void Dispose()
        {
            m_datas.Clear();
        }
    }
}
