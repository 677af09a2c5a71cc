using UnityEngine;

public class DeviceLight : MonoBehaviour {

    void Start()
    {
        // Disables this object only at a screen resolution of exactly 960 by 640.
        if (Screen.height == 640 && Screen.width==960)
        {
            gameObject.SetActive(false);
        }
    }

	// Update is called once per frame
	void Update () {
	
	}
}
