/*
 * Models one dependence record per source resource and a collection of them keyed by srcRes.
 * ABDependenceData carries the dependence string, crc, versions and a tag, and toXMLNode_Update
 * writes it as a res element. ABResControl_t keeps the dictionary with list-wide version fields;
 * AppendList merges new records into it and LoadFromXml loads a file into it when the file exists.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.IO;

using UnityEngine;
using System.Security;

namespace AbMgr
{
    public class ABDependenceData
    {
        public string srcRes;
        public string dependenceRes;
        public string crc;
        public short ver;
        public char tag;
        public short verRaw;

        public ABDependenceData()
        {
        }
        
        public void Update(ABDependenceData other, bool bRedefineTag)
        {
         
        }

        /// <summary>
        /// Writes Src, crc and Ver attributes, plus Dep only when dependenceRes is non-empty; tag
        /// and verRaw are not written. A ver of 12 becomes Ver="12".
        /// </summary>
        public XmlElement toXMLNode_Update(XmlDocument doc)
        {
            XmlElement res = doc.CreateElement("res");

            XmlAttribute file = doc.CreateAttribute("Src");
            file.Value = srcRes;
            res.Attributes.Append(file);

            if(dependenceRes != null && dependenceRes.Length>0)
            {
                XmlAttribute dep = doc.CreateAttribute("Dep");
                dep.Value = dependenceRes;
                res.Attributes.Append(dep);	
            }
            XmlAttribute crc2 = doc.CreateAttribute("crc");
            crc2.Value = crc;
            res.Attributes.Append(crc2);

            XmlAttribute ver2 = doc.CreateAttribute("Ver");
            ver2.Value = ver.ToString();
            res.Attributes.Append(ver2);

            return res;
        }
    }

    public class ABResControl_t
    {
        public short ver;
        public short verRaw;
        public short cleared = 0;
        public Dictionary<string, AbMgr.ABDependenceData> dict = new Dictionary<string, AbMgr.ABDependenceData>();

        public ABResControl_t()
        {
        }

        public ABDependenceData find(string key)
        {
            ABDependenceData ret = null;
            return ret;
        }

        public void Clear()
        {
            dict.Clear();
        }

        public void ReadVerRaw()
        {
           
        }

        public void CreateUpdateList(ABResControl_t other, string strCurLan, List<ABDependenceData> ls, bool isFirstUpdate = false)
        {
           
        }

        public void AppendControl(ABResControl_t other)
        {
     
        }

        /// <summary>
        /// Each item with tag 0 is logged and skipped, a record that find returns is updated in
        /// place, and any other item is added, with its tag set to 1 first when bRedefineTag is
        /// true.
        /// </summary>
        public void AppendList(List<ABDependenceData> ls, bool bRedefineTag)
        {
            for(int i=0; i<ls.Count; i++)
            {
                AbMgr.ABDependenceData item = ls[i];
                ABDependenceData d = find(item.srcRes);
                if(item.tag == 0)
                    Debug.LogError("Not update: " +item.srcRes);
                else if(d != null)
                    d.Update(item, bRedefineTag);
                else
                {
					if (bRedefineTag) {
						item.tag = (char)1;
					} 
					// Dictionary.Add throws ArgumentException if srcRes is already a key, so
					// repeated names must reach the Update branch.
					dict.Add(item.srcRes, item);
                }
            }
        }

        public int LoadFromXml(string path)
        {
            bool bExist = File.Exists(path);
            if (bExist)
            {
                XmlDocument xmldoc = new XmlDocument();
                // A null resolver keeps the parser from fetching external DTDs or entities.
                xmldoc.XmlResolver = null;
                xmldoc.Load(path);
                readUpdateList(xmldoc);
          
            }
			else 
			{
				DevDebug.LogError("LoadFromXml : not exist file "+path);
			}
            // The count is returned on both paths, so a missing file reports whatever the
            // dictionary already held.
            return dict.Count;
        }

        public void readUpdateListFromMS(MemoryStream ms)
        {
        }

        public void readUpdateList(XmlDocument xmldoc)
        {
        }

        private short getRecordVer(XmlDocument xmldoc)
        {
            return 0;
        }

        static short ParseVer(string s)
        {
            // Convert.ToInt16 gives 0 for null and throws for text that is not a number or lies
            // outside -32768..32767, such as "40000".
            return Convert.ToInt16(s);
        }
    }

}
