/*
 * Keeps this object's audio sources at the controller's sound volume. When the list is left empty,
 * Start fills it with every AudioSource on this object.
 */
using UnityEngine;
using cybeZo;
using galvaTra.Audio;

/// <summary>
/// sound
/// </summary>
public class SceneSound : MonoBehaviour {
	public AudioSource[] sounds;
    float _soundVolume = 1f;

	void Start() {
        if ((sounds == null || sounds.Length == 0))
        {
            sounds = GetComponents<AudioSource>();
        }

        SetSetVolume(TSingleton<AudioController>.GetInstance().SoundVolume);
	}

    void Update()
    {
        // This is an exact float comparison, so any change in the controller's value makes every
        // listed source update.
        if (_soundVolume != TSingleton<AudioController>.GetInstance().SoundVolume)
            SetSetVolume(TSingleton<AudioController>.GetInstance().SoundVolume);
    }

	/// <summary>
	/// A null list entry redirects the volume to this object's own AudioSource, if it has one. With
	/// no entries at all, that source alone is set.
	/// </summary>
	void SetSetVolume(float volume){
        _soundVolume = volume;

		if (sounds != null && sounds.Length>0)
		{
				for(int i=0;i<sounds.Length;i++) {
                    if (sounds[i] != null)
					    sounds[i].volume = volume;
                    else if (audio)
                        audio.volume = volume;
                }
		}
		else if (audio)
		{
			audio.volume = volume;
		}
	}
}
