/*
 * Each OnEnable starts an endless coroutine that snaps the z rotation to -angle, waits spainTime,
 * then steps angle by 45 degrees.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LoadinRotate : MonoBehaviour 
{
    public float spainTime = 0.1f;
    public float angle = 45.0f;
	// Use this for initialization
	void Start ()
    {
    }
    
    // Update is called once per frame
    void Update ()
    {
	}

    //转圈
   IEnumerator animation()
    {
        while (true)
        {
            TweenRotation.Begin(gameObject, 0, Quaternion.Euler(0, 0, -angle));
            yield return new WaitForSeconds(spainTime);
            angle += 45;
            // angle runs 45, 90 and on to 360, then 405 wraps back to 45; the field keeps its
            // value, so re-enabling resumes from there.
            if (angle > 360)
            {
                angle = 45;
            }
        }
    }
    private void OnEnable()
    {
        StartCoroutine(animation());
    }
}
