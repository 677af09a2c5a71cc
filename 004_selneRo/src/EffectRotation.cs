/*
 * Keeps an object at a fixed rotation. At the end of the frame after it is enabled, it copies its
 * parent's rotation, and Update then snaps back to that rotation whenever it differs.
 */
using UnityEngine;
using System.Collections;

public class EffectRotation : MonoBehaviour
{
    Quaternion startRotation = Quaternion.identity;

    public void OnEnable()
    {
        StartCoroutine("DelayInit");
    }

    IEnumerator DelayInit()
    {
        yield return new WaitForEndOfFrame();
        if (null != transform.parent)
        {
            startRotation = transform.parent.rotation;
        }
    }

    void Update()
    {
        if (startRotation != Quaternion.identity && transform.rotation != startRotation)
        {
            transform.rotation = startRotation;
        }
    }
}
