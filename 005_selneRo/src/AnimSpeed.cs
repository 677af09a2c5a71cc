/*
 * Sets the playback speed of the Animation component's default clip on wake.
 */
using UnityEngine;

public class AnimSpeed : MonoBehaviour {
	
	public float speed;

	// Use this for initialization
	void Awake () {
		animation[animation.clip.name].speed = speed;
	}
	
	void Start () {
	
	}
	void Update () {
	
	}
}
