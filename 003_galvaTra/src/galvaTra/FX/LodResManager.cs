/*
 * Maps effect resource paths to their LOD variants using the "configs/LodRes" XML, read once in
 * the constructor. Each RECORD's Name becomes a key whose flags set 0x04 when Hd is above 0 and
 * 0x02 when Low is above 0. GetLodPath picks one variant for a quality level, and GetLodPathArr
 * lists every variant that exists. Paths missing from the table are returned unchanged.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;
using cybeZo;

namespace galvaTra.FX
{
	public class LodResManager: TSingleton<LodResManager>, IDisposable
	{
        /// <summary>
        /// Per-path flag bits: 0x04 means an "_Hd" variant exists and 0x02 means a "_Low" variant
        /// exists.
        /// </summary>
        Dictionary<string, int> m_dicLodRes = new Dictionary<string, int>();

        public LodResManager()
        {
            _Init();
        }

        /// <summary>
        /// With flags 0x06, BEAUTIFUL gives "p_Hd" and SIMPLE gives "p_Low". Any other quality, or
        /// a flag that is not set, returns p unchanged.
        /// </summary>
        public string GetLodPath(string resPath, EffectQuality resQuality)
        {
            if (m_dicLodRes.ContainsKey(resPath))
            {
                if (resQuality == EffectQuality.BEAUTIFUL)
                {
                    int bResult = m_dicLodRes[resPath] & 0x04;
                    if(bResult != 0)
                    {
                        return resPath + "_Hd";
                    }
                    else
                    {
                        return resPath;
                    }
                }
                else if (resQuality == EffectQuality.SIMPLE)
                {
                    int bResult = m_dicLodRes[resPath] & 0x02;
                    if(bResult != 0)
                    {
                        return resPath + "_Low";
                    }
                    else
                    {
                        return resPath;
                    }
                }
                else
                {
                    return resPath;
                }
            }
            else
            {
                return resPath;
            }
        }

        /// <summary>
        /// The base path always comes first, then "_Hd", then "_Low". For example, flags 0x04 give
        /// [p, p_Hd].
        /// </summary>
        public string[] GetLodPathArr(string resPath)
        {
            List<string> list = new List<string>();
            list.Add(resPath);
            if (m_dicLodRes.ContainsKey(resPath))
            {
                int bResult = m_dicLodRes[resPath] & 0x04;
                if (bResult != 0)
                {
                    list.Add(resPath + "_Hd");
                }
                bResult = m_dicLodRes[resPath] & 0x02;
                if (bResult != 0)
                {
                    list.Add(resPath + "_Low");
                }
            }

            return list.ToArray();
        }

        public void Dispose()
        {
            m_dicLodRes.Clear();
        }

        void _Init()
        {
            System.IO.MemoryStream mem = cybeZo.FS.Loadconfigs_MemoryStream("configs/LodRes");
            XmlReader xmlr = XmlReader.Create(mem);
            if(xmlr == null)
            {
                return;
            }
            _LoadFromXMLReader(xmlr);
            xmlr.Close();
        }

        void _LoadFromXMLReader(XmlReader xmlr)
        {
            while (xmlr.Read())
            {
                if (xmlr.NodeType == XmlNodeType.Element)
                {
                    if (xmlr.Name == "RECORD")
                    {
                        _ParseNode(xmlr);
                    }
                }
            }
        }

        void _ParseNode(XmlReader xmlr)
        {
            string resName = xmlr["Name"];
            if (!string.IsNullOrEmpty(resName))
            {
                int lod = 0;

                // Convert.ToInt32 of a missing attribute (null) yields 0, so an absent Hd or Low
                // means that variant does not exist. Non-numeric text throws.
                int bHd = System.Convert.ToInt32(xmlr["Hd"]);
                int bLow = System.Convert.ToInt32(xmlr["Low"]);
                if(bHd > 0)
                {
                    lod |= 0x04;
                }
                if(bLow > 0)
                {
                    lod |= 0x02;
                }
                // The first record for a name wins, and later duplicates are ignored.
                if (!m_dicLodRes.ContainsKey(resName))
                {
                    m_dicLodRes[resName] = lod;
                }
            }
        }

    }
}
