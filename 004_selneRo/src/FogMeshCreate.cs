using UnityEngine;

public class FogMeshCreate : MonoBehaviour {

	// Use this for initialization
	 void Awake () {
	}

	 /// <summary>
	 /// Settings only; no code reads them in this class.
	 /// </summary>
	 public float minY;
	Mesh mesh;
	 public int width = 160;
	 public int heith = 110;
}
