using UnityEngine;

/// <summary>
/// Overrides rotation every frame so the local Z axis points world-up.
/// </summary>
public class AlwaysUP : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		transform.forward = Vector3.up;	
	}
}
