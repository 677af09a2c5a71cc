using UnityEngine;
using System.Collections;

public class FS_AddSome : MonoBehaviour {

	// Use this for initialization
	void Start () {
		StartCoroutine(MakeSomeNewOnes());
	}

	/// <summary>
	/// Runs forever, cloning this GameObject once per second.
	/// </summary>
	IEnumerator MakeSomeNewOnes() {
		while (true) {
			GameObject go = (GameObject)Instantiate(gameObject);
			// Removing the copied spawner component keeps clones from spawning copies of their
			// own.
			Destroy (go.GetComponent<FS_AddSome>());
			yield return new WaitForSeconds(1);
		}	
	}
}
