/*
 * Loads the channel switch table once, in the constructor, into a map from each switch key to the
 * set of channel ids it is on for, and answers whether a key is on for a channel. Records that
 * share a key merge their channels into one set.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using cybeZo;

namespace selneRo.Project.Assets.Scripts.DataManager.ChannelConfigDataMgr
{
    /// <summary>
    /// The channel table "configs/ChannelConfig": for each switch (UseGameExit, ShowLogout…) the
    /// publishing channels it is on for, as a comma-separated list of channel ids.
    /// </summary>
    public class ChannelConfigDataMgr : TSingleton<ChannelConfigDataMgr>, IDisposable
    {
        private Dictionary<string, HashSet<string>> m_dict = new Dictionary<string, HashSet<string>>();

        public ChannelConfigDataMgr()
        {
            System.IO.MemoryStream memStream = FS.Loadconfigs_MemoryStream("configs/ChannelConfig");
            if (memStream == null)
            {
                // When the file is missing, the error is logged and the map stays empty, so every
                // switch reads as off.
                Debug.LogError("ChannelConfigDataMgr: configs/ChannelConfig not found");
                return;
            }
            XmlReader reader = XmlReader.Create(memStream);
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == "RECORD")
                {
                    // A record without a Key attribute is stored under the empty string.
                    string key = reader["Key"] ?? string.Empty;
                    HashSet<string> channels;
                    if (!m_dict.TryGetValue(key, out channels))
                    {
                        channels = new HashSet<string>();
                        m_dict[key] = channels;
                    }
                    // For example, " 101, 102,,103" yields 101, 102 and 103: spaces are trimmed
                    // and blank entries dropped.
                    foreach (string channel in (reader["Channels"] ?? string.Empty).Split(','))
                    {
                        if (channel.Trim().Length > 0)
                        {
                            channels.Add(channel.Trim());
                        }
                    }
                }
            }
            reader.Close();
        }

        /// <summary>
        /// Whether the switch key is on for the channel.
        /// </summary>
        public bool IsInDict(string key, string channel)
        {
            HashSet<string> channels;
            // Key and channel must both match exactly, case included. An unknown key reads as off.
            return m_dict.TryGetValue(key, out channels) && channels.Contains(channel);
        }

        public void Dispose()
        {
            // Only the constructor reads the table, so after this every switch reads as off.
            m_dict.Clear();
        }
    }
}
