/*
 * Keeps the prop records in a table keyed by ID that is built lazily. GetData and GetEnumerator
 * load the table when it is null, Dispose drops it to null so the next lookup loads again, and
 * ReInit reloads at once. A record whose LoadFromXML fails is skipped, and for a repeated ID the
 * first record wins. A missing config file leaves an empty, non-null table, so later lookups give
 * null without reading the file again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using cybeZo;

namespace selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp
{
    /// <summary>
    /// The prop table (configs/BattlePropData) by id, read on first use and again by ReInit.
    /// </summary>
    public class BattlePropManager : TSingleton<BattlePropManager>, IDisposable
    {
        private Dictionary<int, BattleProp> m_Props = null;

        public static BattlePropManager Instance
        {
            get { return GetInstance(); }
        }

        public BattleProp GetData(int id)
        {
            if (m_Props == null)
                _Load();
            BattleProp prop;
            return m_Props.TryGetValue(id, out prop) ? prop : null;
        }

        /// <summary>
        /// Walks the props the filter accepts.
        /// </summary>
        public IEnumerator GetEnumerator(Predicate<object> filter)
        {
            if (m_Props == null)
                _Load();
            // The matches are copied into a list first, so the enumerator walks a snapshot taken
            // now, not the live table. A null filter accepts every prop.
            List<BattleProp> list = new List<BattleProp>();
            foreach (BattleProp prop in m_Props.Values)
            {
                if (filter == null || filter(prop))
                    list.Add(prop);
            }
            return list.GetEnumerator();
        }

        /// <summary>
        /// White, green, blue, purple and orange for qualities 1 to 5; white for anything else.
        /// </summary>
        public Color GetQualityColor(int quality)
        {
            // Quality 1 has no case of its own, so it falls to the default and is white like any
            // unknown value.
            switch (quality)
            {
                case 2: return new Color(0.35f, 0.85f, 0.3f);
                case 3: return new Color(0.25f, 0.6f, 1f);
                case 4: return new Color(0.75f, 0.35f, 1f);
                case 5: return new Color(1f, 0.6f, 0.1f);
                default: return Color.white;
            }
        }

        public void ReInit()
        {
            Dispose();
            _Load();
        }

        private void _Load()
        {
            // The table is created before the stream check, so a missing file still ends lazy
            // loading instead of retrying on every call.
            m_Props = new Dictionary<int, BattleProp>();
            System.IO.MemoryStream stream = FS.Loadconfigs_MemoryStream("configs/BattlePropData");
            if (stream == null)
                return;
            XmlDocument doc = new XmlDocument();
            doc.Load(stream);
            foreach (XmlNode node in doc.GetElementsByTagName("RECORD"))
            {
                BattleProp prop = new BattleProp();
                if (prop.LoadFromXML(node) && !m_Props.ContainsKey(prop.ID))
                    m_Props.Add(prop.ID, prop);
            }
        }

        public void Dispose()
        {
            m_Props = null;
        }
    }
}
