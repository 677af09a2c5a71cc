/*
 * Shows ActiveObj once DelayTime has counted below zero. OnDisable restores the delay recorded in
 * Start and hides the target again, so each re-enable restarts the countdown.
 */
using UnityEngine;

public class DelayActiveScript : MonoBehaviour {

    public GameObject ActiveObj;
    public float DelayTime = 1;
    private float orginTime = 1;
	// Use this for initialization
	void Start ()
    {
        orginTime = DelayTime;

	}
	
	// Update is called once per frame
	void Update ()
    {
        if (null == ActiveObj)
        {
            return;
        }

        DelayTime -= Time.deltaTime;
        if (ActiveObj != null && DelayTime < 0 && ActiveObj.activeSelf == false)
        {
            ActiveObj.SetActive(true);
        }
	}

    void OnDisable()
    {
        if (null != ActiveObj)
        {
            DelayTime = orginTime;
            ActiveObj.SetActive(false);
        }
    }
}
