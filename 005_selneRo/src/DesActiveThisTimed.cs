/*
 * Deactivates its own object DesActiveTime seconds after activation. OnEnable restores the value
 * captured in Awake, so each activation restarts the full countdown.
 */
using UnityEngine;

public class DesActiveThisTimed : MonoBehaviour {
    public float DesActiveTime = 1f;
    private float originTime = -1f;
	// Use this for initialization
    void Awake()
    {
        originTime = DesActiveTime;
    }
	void Start ()
    {
	
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (this.gameObject.activeSelf)
        {
            DesActiveTime -= Time.deltaTime;
            if (DesActiveTime < 0)
            {
                this.gameObject.SetActive(false);
            }
        }
	}

    void OnEnable()
    {
        DesActiveTime = originTime;
    }
}
