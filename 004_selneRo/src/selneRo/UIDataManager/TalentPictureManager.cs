using System.Collections.Generic;
using UnityEngine;

namespace selneRo.UIDataManager
{
    /// <summary>
    /// Talent icons, loaded by talent id from the resources (synchronously, as the talent items
    /// ask) and kept until Dispose, which the talent panel and the hall call when they close.
    /// </summary>
    public class TalentPictureManager
    {
        private const string TALENT_ICON_PATH = "Textures/TalentIcon/";

        private static TalentPictureManager s_instance;
        private readonly Dictionary<int, Texture2D> m_cache = new Dictionary<int, Texture2D>();

        public static TalentPictureManager Instance
        {
            get
            {
                if (s_instance == null)
                    s_instance = new TalentPictureManager();
                return s_instance;
            }
        }

        /// <summary>The talent's icon, or null when there is none (the item keeps its art).</summary>
        public Texture2D GetTalentIconPicture(int talentID)
        {
            Texture2D tex;
            if (!m_cache.TryGetValue(talentID, out tex))
            {
                tex = cybeZo.FS.Load<Texture2D>(TALENT_ICON_PATH + talentID);
                if (tex != null)
                    m_cache[talentID] = tex;
            }
            return tex;
        }

        public void Dispose()
        {
            m_cache.Clear();
        }
    }
}
