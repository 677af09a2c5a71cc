/*
 * Base class for one table row read from an XmlNode. LoadFromXMLNode stores the row's ID in
 * MainKey and then hands the node to the subclass's _Load, whose helpers read typed attributes and
 * give defaults for missing ones.
 */
using System;
using System.Xml;

namespace selneRo.DataManager.Others
{
    /// <summary>
    /// One row of a language table, keyed by MainKey (the row's ID attribute).
    /// </summary>
    public abstract class XmlData
    {
        public int MainKey;

        public bool LoadFromXMLNode(XmlNode node)
        {
            // A row without an ID attribute is rejected before _Load runs, and MainKey keeps its
            // previous value.
            if (node == null || node.Attributes == null || node.Attributes["ID"] == null)
            {
                return false;
            }
            MainKey = Convert.ToInt32(node.Attributes["ID"].Value);
            // MainKey is set before _Load runs, so a subclass can use it while loading.
            return _Load(node);
        }

        protected abstract bool _Load(XmlNode node);

        protected static int _Int(XmlNode node, string name)
        {
            XmlAttribute attr = node.Attributes[name];
            // A missing or empty attribute gives 0; text that is not an integer makes
            // Convert.ToInt32 throw.
            return attr == null || attr.Value == string.Empty ? 0 : Convert.ToInt32(attr.Value);
        }

        protected static float _Float(XmlNode node, string name)
        {
            XmlAttribute attr = node.Attributes[name];
            // The invariant culture makes "1.5" parse the same on machines whose locale uses a
            // comma as the decimal separator.
            return attr == null || attr.Value == string.Empty ? 0f : Convert.ToSingle(attr.Value, System.Globalization.CultureInfo.InvariantCulture);
        }

        protected static string _Str(XmlNode node, string name)
        {
            XmlAttribute attr = node.Attributes[name];
            return attr == null ? string.Empty : attr.Value;
        }

        /// <summary>
        /// "RRGGBB" or "RRGGBBAA" in hex.
        /// </summary>
        protected static UnityEngine.Color _Color(XmlNode node, string name)
        {
            // The leading '#' is optional; fewer than six digits gives white.
            string hex = _Str(node, name).TrimStart('#');
            if (hex.Length < 6)
            {
                return UnityEngine.Color.white;
            }
            float r = Convert.ToInt32(hex.Substring(0, 2), 16) / 255f;
            float g = Convert.ToInt32(hex.Substring(2, 2), 16) / 255f;
            float b = Convert.ToInt32(hex.Substring(4, 2), 16) / 255f;
            // For example, "#FF8000" gives r 1, g 128/255 (about 0.502), b 0, and a 1 because no
            // alpha pair follows.
            float a = hex.Length >= 8 ? Convert.ToInt32(hex.Substring(6, 2), 16) / 255f : 1f;
            return new UnityEngine.Color(r, g, b, a);
        }
    }
}
