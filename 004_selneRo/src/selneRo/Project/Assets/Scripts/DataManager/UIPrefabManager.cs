using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using cybeZo;

namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// The prefab path of every interface by its name. The paths of selneRo.Project.UIScript.UIDefine
    /// stand under their field name and their prefab's file name; configs/UIPrefabDefine
    /// (RECORD Name, Path) adds the rest.
    /// </summary>
    public class UIPrefabManager
    {
        /// <summary>
        /// Names that are passed as constants.
        /// </summary>
        public static class UIType
        {
            public const string StoreBuyManyConfirmPanel = "StoreBuyManyConfirmPanel";
        }

        public static Dictionary<string, string> UIDefine = _LoadDefine();

        private static Dictionary<string, string> _LoadDefine()
        {
            var define = new Dictionary<string, string>();
            foreach (FieldInfo field in typeof(selneRo.Project.UIScript.UIDefine).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                string path = field.GetValue(null) as string;
                if (string.IsNullOrEmpty(path))
                {
                    continue;
                }
                define[field.Name] = path;
                string fileName = Path.GetFileName(path);
                if (!define.ContainsKey(fileName))
                {
                    define[fileName] = path;
                }
            }

            MemoryStream memStream = FS.Loadconfigs_MemoryStream("configs/UIPrefabDefine");
            if (memStream != null)
            {
                XmlReader reader = XmlReader.Create(memStream);
                while (reader.Read())
                {
                    if ((reader.NodeType == XmlNodeType.Element) && (reader.Name == "RECORD"))
                    {
                        define[reader["Name"]] = reader["Path"];
                    }
                }
                reader.Close();
            }
            return define;
        }
    }
}
