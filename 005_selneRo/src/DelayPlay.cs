/*
 * Start hides Target, then a coroutine started by name shows it again after DelayTime seconds of
 * scaled game time.
 */
using UnityEngine;
using System.Collections;

public class DelayPlay : MonoBehaviour 
{
    public GameObject Target;
    public float DelayTime = 1;

	// Use this for initialization
	void Start () 
    {
        if (Target == null)
        {
            return;
        }

        Target.SetActive(false);
        StartCoroutine("Delay");
	}

    IEnumerator  Delay()
    {
        yield return new WaitForSeconds(DelayTime);
        Target.SetActive(true);
    }
}
