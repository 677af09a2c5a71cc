/*
 * Maps hero and skin IDs to texture paths and hands each request to one shared loader. The loader
 * keeps every texture it finds and calls the callback before returning. Hero-based requests first
 * turn the hero into its default skin through HeroSkinsDataManager and then take the skin path.
 * The static helpers only build names for callers to use elsewhere.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using selneRo.DataManager.HeroSkins;

namespace selneRo.Project.Assets.Scripts.UIDataManager
{
    /// <summary>
    /// Hero and skin pictures (heads, half bodies, store and loading art, skill icons): loaded
    /// from the resources by name, kept once loaded, and handed to the caller's callback.
    /// </summary>
    public class HeroPictureManager
    {
        public const string OtherHeadIconsAB = "UI/Atlas/OtherHeadIcons";

        private const string HEAD_PATH = "Textures/HeroHead/";
        private const string SKIN_HEAD_PATH = "Textures/SkinHead/";
        private const string SKIN_PICTURE_PATH = "Textures/SkinPicture/";
        private const string SKIN_HALF_BODY_PATH = "Textures/SkinHalfBody/";
        private const string SKIN_LOADING_PATH = "Textures/SkinLoading/";
        private const string SKIN_STORE_PATH = "Textures/SkinStore/";
        private const string SKILL_ICON_PATH = "Textures/SkillIcon/";

        /// <summary>
        /// Created on first use of Instance; ClearAll empties its cache but keeps the instance.
        /// </summary>
        private static HeroPictureManager s_instance;
        /// <summary>
        /// Keyed by the full path, so one ID used for two picture kinds is cached twice, once per
        /// folder.
        /// </summary>
        private Dictionary<string, Texture2D> m_cache = new Dictionary<string, Texture2D>();

        public static HeroPictureManager Instance
        {
            get
            {
                if (s_instance == null)
                    s_instance = new HeroPictureManager();
                return s_instance;
            }
        }

        /// <summary>Sprite name of a skin's head icon in the head atlas.</summary>
        public static string GetSkinHeadName(int skinID)
        {
            // Example: skinID 5 gives head_5.
            return "head_" + skinID;
        }

        /// <summary>Bundle holding a skin's icons.</summary>
        public static string GetHeroSkinIconAB(int skinID)
        {
            // Example: skinID 5 gives UI/Atlas/SkinIcon_5.
            return "UI/Atlas/SkinIcon_" + skinID;
        }

        /// <summary>Bundle holding a hero's skill icons.</summary>
        public static string GetHeroSkillIconAB(int heroID)
        {
            return "UI/Atlas/SkillIcon_" + heroID;
        }

        public void GetHeroHeadTexture2(int heroID, Action<Texture2D> callback)
        {
            _Load(HEAD_PATH + heroID, callback);
        }

        public void GetHeroSkinHead(int skinID, Action<Texture2D> callback)
        {
            _Load(SKIN_HEAD_PATH + skinID, callback);
        }

        /// <summary>
        /// Same load as GetHeroSkinHead; both reach the callback before returning.
        /// </summary>
        public void GetHeroSkinHead_Sync(int skinID, Action<Texture2D> callback)
        {
            _Load(SKIN_HEAD_PATH + skinID, callback);
        }

        public void GetHeroSkinPicture(int skinID, Action<Texture2D> callback)
        {
            _Load(SKIN_PICTURE_PATH + skinID, callback);
        }

        public void GetHeroSkinHalfBody(int skinID, Action<Texture2D> callback)
        {
            _Load(SKIN_HALF_BODY_PATH + skinID, callback);
        }

        public void GetHeroSkinLoadingBody(int skinID, Action<Texture2D> callback)
        {
            _Load(SKIN_LOADING_PATH + skinID, callback);
        }

        public void GetHeroSkinStore(int skinID, Action<Texture2D> callback)
        {
            _Load(SKIN_STORE_PATH + skinID, callback);
        }

        /// <summary>The store art of the hero's own skin.</summary>
        public void GetHeroSkinStore_HeroID(int heroID, Action<Texture2D> callback)
        {
            // _DefaultSkin picks the skin, and the art is read from the skin store folder rather
            // than a hero folder.
            GetHeroSkinStore(_DefaultSkin(heroID), callback);
        }

        public void GetHeroSkinLoadingBody_HeroID(int heroID, Action<Texture2D> callback)
        {
            GetHeroSkinLoadingBody(_DefaultSkin(heroID), callback);
        }

        public void GetHeroDefaultSkin(int heroID, Action<Texture2D> callback)
        {
            GetHeroSkinPicture(_DefaultSkin(heroID), callback);
        }

        public void GetHeroDefaultHalfSkin(int heroID, Action<Texture2D> callback)
        {
            GetHeroSkinHalfBody(_DefaultSkin(heroID), callback);
        }

        public void GetSkillIconTexture(int heroID, int skillID, Action<Texture2D> callback)
        {
            // Example: heroID 12 and skillID 3 read Textures/SkillIcon/12_3.
            _Load(SKILL_ICON_PATH + heroID + "_" + skillID, callback);
        }

        public void ClearAll()
        {
            // Drops only the references held here; the next request for any path goes to the
            // loader again.
            m_cache.Clear();
        }

        private static int _DefaultSkin(int heroID)
        {
            // HeroSkinsDataManager decides which skin ID counts as the hero's default.
            return cybeZo.TSingleton<HeroSkinsDataManager>.GetInstance().GetHeroDefaultSkinID(heroID);
        }

        /// <summary>A picture that is not found is handed on as null (the caller keeps its art).</summary>
        private void _Load(string path, Action<Texture2D> callback)
        {
            Texture2D tex;
            // A cached path is answered at once without calling the loader.
            if (!m_cache.TryGetValue(path, out tex))
            {
                tex = cybeZo.FS.Load<Texture2D>(path);
                // Only found textures are stored, so a missing picture is looked up again on every
                // request.
                if (tex != null)
                    m_cache[path] = tex;
            }
            // The callback is optional; with none the call still fills the cache.
            if (callback != null)
                callback(tex);
        }
    }
}
