using System.Collections.Generic;
using UnityEngine;
using cybeZo;

namespace selneRo.Project.Assets.Scripts.UIDataManager
{
    /// <summary>
    /// Loads and keeps the interface textures by type and name (Texture/&lt;type&gt;/&lt;name&gt;). The
    /// default master icons are shared and are kept apart, so that callers do not destroy them.
    /// </summary>
    public class TextureResMgr
    {
        private static TextureResMgr m_instance = new TextureResMgr();

        private Dictionary<string, Texture> m_textures = new Dictionary<string, Texture>();

        private Dictionary<int, Texture2D> m_defaultIcons = new Dictionary<int, Texture2D>();

        public static TextureResMgr Instance
        {
            get { return m_instance; }
        }

        public Texture2D GetTexture(TextureResType type, string name)
        {
            return _Load("Texture/" + type + "/" + name) as Texture2D;
        }

        /// <summary>
        /// The head frame of a frame item id.
        /// </summary>
        public Texture2D GetShapeFrameTex(int frameId)
        {
            return _Load("Texture/HeadFrame/" + frameId) as Texture2D;
        }

        public Texture2D GetWeaponTex(int weaponId)
        {
            return _Load("Texture/Weapon/" + weaponId) as Texture2D;
        }

        public Texture GetStoreHeroStarTex(int starLevel)
        {
            return _Load("Texture/Store/HeroStar_" + starLevel);
        }

        /// <summary>
        /// The rarity badge of a rare level, from the hero set or the store set.
        /// </summary>
        public Texture GetStoreRareLevelTex(RareLevelTextureType type, int rareLevel)
        {
            string set = type == RareLevelTextureType.Store ? "Store" : "Hero";
            return _Load("Texture/" + set + "/RareLevel_" + rareLevel);
        }

        /// <summary>
        /// The built-in summoner icon of an id below 10000.
        /// </summary>
        public Texture2D GetDefaultMasterIcon(int iconId)
        {
            Texture2D icon;
            if (!m_defaultIcons.TryGetValue(iconId, out icon) || icon == null)
            {
                icon = FS.Load<Texture2D>("Texture/MasterIcon/" + iconId);
                if (icon != null)
                {
                    m_defaultIcons[iconId] = icon;
                }
            }
            return icon;
        }

        public bool isInDefaultIconDic(Texture tex)
        {
            foreach (Texture2D icon in m_defaultIcons.Values)
            {
                if (icon == tex)
                {
                    return true;
                }
            }
            return false;
        }

        public void Dispose()
        {
            m_textures.Clear();
            m_defaultIcons.Clear();
        }

        private Texture _Load(string path)
        {
            Texture tex;
            if (!m_textures.TryGetValue(path, out tex) || tex == null)
            {
                tex = FS.Load<Texture>(path);
                if (tex != null)
                {
                    m_textures[path] = tex;
                }
            }
            return tex;
        }
    }
}
