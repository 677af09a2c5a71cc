/*
 * Keeps one persistent holder of the AudioController singleton. The first delegate to wake stores
 * the instance and survives scene loads; later duplicates destroy themselves.
 */
using UnityEngine;

namespace galvaTra.Audio
{
    public class AudioControllerDelegate : MonoBehaviour
    {
        public static AudioController sAudioController = null;

        void Awake()
        {
            if (null == sAudioController)
            {
                sAudioController = cybeZo.TSingleton<AudioController>.GetInstance();
                Object.DontDestroyOnLoad(gameObject);
            }
            else
            {
                Object.DestroyObject(gameObject);
            }
        }
    }
}
