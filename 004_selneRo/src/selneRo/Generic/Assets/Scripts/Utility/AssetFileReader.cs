using System.IO;
using System.Xml;
using cybeZo;

namespace selneRo.Generic.Assets.Scripts.Utility
{
    /// <summary>
    /// Reads a config file shipped with the game (path without extension) as bytes or as XML.
    /// </summary>
    public static class AssetFileReader
    {
        /// <summary>
        /// The file's bytes, or null when there is no such file.
        /// </summary>
        public static MemoryStream LoadFile(string path, string extension)
        {
            return FS.Loadconfigs_MemoryStream(path);
        }

        /// <summary>
        /// The file's RECORDS elements, or null when the file is missing or not XML.
        /// </summary>
        public static XmlNodeList LoadConfigXmlNodeList(string path, string extension)
        {
            MemoryStream ms = LoadFile(path, extension);
            if (ms == null)
            {
                return null;
            }
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(ms);
            }
            catch (XmlException)
            {
                return null;
            }
            XmlNodeList list = doc.GetElementsByTagName("RECORDS");
            return list.Count > 0 ? list : null;
        }
    }
}
