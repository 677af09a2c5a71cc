/*
 * Keeps the listed audio sources at the audio controller's actor volume. The volume is applied in
 * Start and applied again in any frame where the controller's value differs from the last value
 * set.
 */
using UnityEngine;
using cybeZo;
using galvaTra.Audio;

/// <summary>
/// Particle点头音效
/// </summary>
public class ParticleSound : MonoBehaviour {
	public AudioSource[] sounds;
	float _soundVolume = 1f;

	void Start() {
		SetSetVolume(TSingleton<AudioController>.GetInstance().ActorVolume);
	}

	void Update() {
		if( _soundVolume != TSingleton<AudioController>.GetInstance().ActorVolume )
			SetSetVolume(TSingleton<AudioController>.GetInstance().ActorVolume);
	}

	void SetSetVolume(float volume){
		_soundVolume = volume;

		// With no list, only the AudioSource on this object, if there is one, gets the volume.
		if (sounds != null && sounds.Length>0)
		{
				for(int i=0;i<sounds.Length;i++) {
                    if (sounds[i] != null)
					    sounds[i].volume = volume;
                    else
                    {
                        // A null entry sets this object's own AudioSource instead and logs an
                        // error. This happens once for each null entry.
                        audio.volume = volume;
                        Debug.LogError("InValidSound.........");
                    }
                }
		}
		else if (audio)
		{
			audio.volume = volume;
		}
	}
}
