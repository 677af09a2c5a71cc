using System.Collections.Generic;
using UnityEngine;

namespace galvaTra.CacheMgr
{
    /// <summary>
    /// Keeps every loaded audio clip by its resource path, so AudioController loads a sound only
    /// once; a later cache of the same path replaces the earlier clip.
    /// </summary>
    public class AudioClipCacheMgr
    {
        private static AudioClipCacheMgr s_instance = null;

        private Dictionary<string, AudioClip> m_dicClips = new Dictionary<string, AudioClip>();

        public static AudioClipCacheMgr Instance()
        {
            if (s_instance == null)
            {
                s_instance = new AudioClipCacheMgr();
            }
            return s_instance;
        }

        public void CacheAudioClip(string strResPath, AudioClip clip)
        {
            if (string.IsNullOrEmpty(strResPath) || clip == null)
            {
                return;
            }
            m_dicClips[strResPath] = clip;
        }

        /// <summary>
        /// Returns null for a path that was never cached.
        /// </summary>
        public AudioClip GetAudioCip(string strResPath)
        {
            AudioClip clip = null;
            if (!string.IsNullOrEmpty(strResPath))
            {
                m_dicClips.TryGetValue(strResPath, out clip);
            }
            return clip;
        }
    }
}
