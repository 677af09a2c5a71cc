using UnityEngine;

public class AutoDestroyObject : MonoBehaviour {
	
	public float DeadTime=1;
	
	private float time;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
		time+=Time.deltaTime;
		
		// A zero or negative DeadTime destroys on the first Update.
		if (time>DeadTime)
		{
			Object.DestroyObject(gameObject);
		}
	}
}
