using UnityEngine;

public class AudioDelay : MonoBehaviour {
	
	public float DelayTime=1;
	
	private AudioSource _audio;
	
	private bool bPlayed;
	
	// Use this for initialization
	void Awake () {
		// Stops any play-on-awake start. DelayTime is consumed, so it plays once.
		audio.Stop();
	}
	
	void Start()
	{
		_audio = audio;
	}
	
	// Update is called once per frame
	void Update () {
		
		DelayTime -= Time.deltaTime;
		
		if (DelayTime<0&&!bPlayed)
		{
			bPlayed = true;
			_audio.Play();
		}
	}
}
