/*
 * Rewrites effect resource paths for skins using the "configs/SkinEffectRes" XML, which maps each
 * SkinId to a DirId. Only skins listed there are rewritten, and every other skin gets resPath back
 * unchanged. Each rewritten path is computed once and cached, keyed by resPath followed by the
 * skin id's digits.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;
using cybeZo;

namespace galvaTra.FX
{
	public class SkinEffectResManager: TSingleton<SkinEffectResManager>, IDisposable
	{
        /// <summary>
        /// Skin id to directory id. The first record for a skin wins.
        /// </summary>
        Dictionary<int, int> m_dicLodSkinId = new Dictionary<int, int>();
        /// <summary>
        /// Cache of rewritten paths. It is filled lazily by GetSkinEffectPath and only cleared by
        /// Dispose.
        /// </summary>
        Dictionary<string, string> m_dicSkinEffectRes = new Dictionary<string, string>();

        public SkinEffectResManager()
        {
            _Init();
        }

        public string GetSkinEffectPath(string resPath, int skinId)
        {
            if (m_dicLodSkinId.ContainsKey(skinId))
            {
                string preLab = resPath + skinId.ToString();
                if (m_dicSkinEffectRes.ContainsKey(preLab))
                {
                    return m_dicSkinEffectRes[preLab];
                }
                else
                {
                    int dirId = m_dicLodSkinId[skinId];
                    string strDir = dirId.ToString();
                    // Replaces every "skinId / 100" directory segment with "dir/dir_". For
                    // example, skin 10203 with DirId 7 turns "fx/102/hit" into "fx/7/7_hit".
                    string curPath = resPath.Replace((skinId / 100).ToString() + "/", strDir + "/" + strDir + "_");
                    m_dicSkinEffectRes[preLab] = curPath;
                    return curPath;
                }
            }
            else
            {
                return resPath;
            }
        }

        public void Dispose()
        {
            m_dicLodSkinId.Clear();
            m_dicSkinEffectRes.Clear();
        }

        void _Init()
        {
            System.IO.MemoryStream mem = cybeZo.FS.Loadconfigs_MemoryStream("configs/SkinEffectRes");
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
            string skinId = xmlr["SkinId"];
            if (!string.IsNullOrEmpty(skinId))
            {
                int key = System.Convert.ToInt32(skinId);
                // A missing DirId converts to 0, and a non-numeric value throws.
                int dir = System.Convert.ToInt32(xmlr["DirId"]);
                if (!m_dicLodSkinId.ContainsKey(key))
                {
                    m_dicLodSkinId[key] = dir;
                }
            }
        }
    }
}
