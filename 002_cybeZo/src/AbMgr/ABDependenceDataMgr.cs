/*
 * Holds the game's asset-bundle dependence records in one shared ABResControl_t and answers
 * lookups on it. GetData reads a record by source resource name, NeedUseOutRes builds on GetData,
 * and CurUpdateListVer reports the version stored with the records. FirstReleaseCheck clears the
 * cached bundles and writes an empty local list when the file at LocalUpdateXml is absent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using System.Security;
using AbMgr;
using Object=UnityEngine.Object;
using cybeZo;
namespace AbMgr
{
    public class ABDependenceDataMgr : TSingleton<ABDependenceDataMgr>, IDisposable
	{
        private MemoryStream m_msIn = null;
        public bool inOk = true;
        /// <summary>
        /// Shared record store; Dispose clears its dictionary but keeps the object itself.
        /// </summary>
        public ABResControl_t m_dictOrigin = new ABResControl_t();

        public ABDependenceDataMgr()
        {
        }
        public void Dispose()
        {
            m_dictOrigin.Clear();
        }

        public ABDependenceData GetData(string srcRes)
        {
            ABDependenceData ret = m_dictOrigin.find(srcRes);
            return ret;
        }

        public int GetResVer(string resName)
        {
			return 0;
        }

        public int CurUpdateListVer
        {
            //热更资源版本
            get { return m_dictOrigin.ver; }
        }

        public bool NeedUseOutRes(string res)
        {
            ABDependenceData d = GetData(res);
            // tag is a char, so any nonzero value counts; a missing record gives false.
            return d != null && d.tag > 0;
        }
        void OnLoadUpdateIn_Suc(TextAsset text, string path)
        {
            inOk = true;
        }
        public void DelLocalUpdateCache()
        {
           
        }


        public void UpdateLocalXml(List<ABDependenceData> ls, int newVer, bool bClear)
        {
        }

		private void SaveLocalXML (List<ABDependenceData> ls, int nNotUpdate, int newVer)
		{
		}

        public void Init()
        {
			inOk = true;
           
        }

		public void FirstReleaseCheck() {
			var path = LocalUpdateXml ();
			// Cache cleaning runs only when the local list file is absent, so an existing file
			// keeps downloaded bundles.
			if (!File.Exists (path)) {
				Caching.CleanCache();
				var list = new  List<ABDependenceData> ();
				SaveLocalXML(list,0,0);
			}

		}
		public static string LocalUpdateXml()
		{
			return Application.persistentDataPath + "/LocUpdate36.xml";
		}
		public void InitDictTeachUpdateRes(List<string> list)
		{
			
		}
		public bool IsInDictTeachUpdateRes(string key)
		{
			return false;
		}
    }

}
