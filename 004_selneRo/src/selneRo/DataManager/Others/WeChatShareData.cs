using System.Xml;
using UnityEngine;

namespace selneRo.DataManager.Others
{
    /// <summary>
    /// A caption drawn on a shared picture for a hero: text, place, size and colours.
    /// </summary>
    public class WeChatShareData : XmlData
    {
        public int HeroID;
        public string Text;
        public float LabelX;
        public float LabelY;
        public int FontSize;
        public Color FontColor;
        public Color OutlineColor;
        public int OutlinePixel;

        /// <summary>
        /// The row's ID attribute (MainKey).
        /// </summary>
        public int ID { get { return MainKey; } }

        protected override bool _Load(XmlNode node)
        {
            HeroID = _Int(node, "HeroID");
            Text = _Str(node, "Text");
            LabelX = _Float(node, "LabelX");
            LabelY = _Float(node, "LabelY");
            FontSize = _Int(node, "FontSize");
            FontColor = _Color(node, "FontColor");
            OutlineColor = _Color(node, "OutlineColor");
            OutlinePixel = _Int(node, "OutlinePixel");
            return true;
        }
    }
}
