using System.Collections.Generic;
using System.Xml;
using cybeZo;

namespace AbMgr
{
    /// <summary>
    /// Fills a bundle preload task before a battle. The resources every battle needs are listed in
    /// "configs/PrecacheCommon" (RECORD Path).
    /// </summary>
    public static class PrecacheHelper
    {
        private static List<string> s_commonPaths;

        public static void setPreLoadDataCommon(AbResLoadTask task)
        {
            if (s_commonPaths == null)
            {
                s_commonPaths = new List<string>();
                System.IO.MemoryStream memStream = FS.Loadconfigs_MemoryStream("configs/PrecacheCommon");
                if (memStream != null)
                {
                    XmlReader reader = XmlReader.Create(memStream);
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element && reader.Name == "RECORD" && !string.IsNullOrEmpty(reader["Path"]))
                        {
                            s_commonPaths.Add(reader["Path"]);
                        }
                    }
                    reader.Close();
                }
            }
            for (int i = 0; i < s_commonPaths.Count; ++i)
            {
                task.SetPreLoadData(s_commonPaths[i]);
            }
        }
    }
}
