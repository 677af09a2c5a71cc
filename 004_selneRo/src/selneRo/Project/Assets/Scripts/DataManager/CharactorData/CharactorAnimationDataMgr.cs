/*
 * Maps a role id and an animation kind to an animation name. configs/CharactorAnimationData is
 * read into m_AnimNames on the first lookup after creation or after Dispose.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using cybeZo;

namespace selneRo.Project.Assets.Scripts.DataManager.CharactorData
{
    /// <summary>
    /// The animation names of every role from configs/CharactorAnimationData
    /// (RECORD RoleID, AnimType, AnimName), read on first use.
    /// </summary>
    public class CharactorAnimationDataMgr : TSingleton<CharactorAnimationDataMgr>, IDisposable
    {
        /// <summary>
        /// Null until the first lookup, and null again after Dispose, which makes the next lookup
        /// reload the table.
        /// </summary>
        private Dictionary<long, string> m_AnimNames = null;

        /// <summary>
        /// The role's animation of that kind; empty when the role has none.
        /// </summary>
        public string GetAnimationName(int roleID, CharactorAnimType animType)
        {
            if (m_AnimNames == null)
                _Load();
            string name;
            return m_AnimNames.TryGetValue(_Key(roleID, (int)animType), out name) ? name : string.Empty;
        }

        private static long _Key(int roleID, int animType)
        {
            // The role id goes in the high 32 bits and the kind in the low 32. For example, role 3
            // and kind 2 give 3 × 4294967296 + 2 = 12884901890, so every pair of ints gets its own
            // key.
            return ((long)roleID << 32) | (uint)animType;
        }

        private void _Load()
        {
            // The map is created before the file check, so a missing file gives empty names and
            // isn't retried.
            m_AnimNames = new Dictionary<long, string>();
            System.IO.MemoryStream stream = FS.Loadconfigs_MemoryStream("configs/CharactorAnimationData");
            if (stream == null)
                return;
            XmlDocument doc = new XmlDocument();
            doc.Load(stream);
            foreach (XmlNode node in doc.GetElementsByTagName("RECORD"))
            {
                XmlAttribute role = node.Attributes["RoleID"];
                XmlAttribute type = node.Attributes["AnimType"];
                XmlAttribute name = node.Attributes["AnimName"];
                // Records lacking any of the three attributes are skipped. A repeated role and
                // kind keeps the last name.
                if (role == null || type == null || name == null)
                    continue;
                m_AnimNames[_Key(Convert.ToInt32(role.Value), Convert.ToInt32(type.Value))] = name.Value;
            }
        }

        public void Dispose()
        {
            m_AnimNames = null;
        }
    }
}
