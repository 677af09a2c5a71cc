/*
 * Resets a pooled effect each time it is enabled. It stops any rigidbody, emits one particle from
 * KeepParticle, reactivates the listed objects and restores the trail time one frame later. On
 * disable, it clears the particle systems cached in Awake and makes the trail time negative.
 */
using UnityEngine;
using System.Collections;

public class ParticleReset : MonoBehaviour {
    private ParticleSystem[] _pEmitters;
    public GameObject[] ActiveList;

    public ParticleSystem KeepParticle;

    public TrailRenderer trailRender;
    float traiTime;

    void Awake()
    {
        // GetComponentsInChildren skips inactive objects by default, so systems on children that
        // are inactive at Awake are never cleared in OnDisable.
        _pEmitters = transform.GetComponentsInChildren<ParticleSystem>();
        if (null != trailRender)
        {
            // Abs keeps the stored time positive even if the trail was saved while its time was
            // negative.
            traiTime = Mathf.Abs(trailRender.time);
        }
    }

    void OnEnable()
    {
        // Velocity and rotation are reset only when a rigidbody exists. Without one, the object
        // keeps its last rotation.
        if (null != rigidbody)
        {
            rigidbody.velocity = Vector3.zero;
            transform.rotation = Quaternion.identity;
        }


        if (null != KeepParticle)
        {
            KeepParticle.Emit(1);
        }

        //激活粒子
        for (int i = 0; i < ActiveList.Length; ++i)
        {
            // Null entries are skipped, and objects that are already active are left alone.
            if (null != ActiveList[i] && !ActiveList[i].activeSelf)
            {
                ActiveList[i].SetActive(true);
            }
        }

        if (null != trailRender)
        {
            StartCoroutine(DelayShowTrail());

        }
    }

    void OnDisable()
    {
        for (int i = 0; i < _pEmitters.Length; i++)
        {
            _pEmitters[i].Clear();
        }
        if (null != trailRender)
        {
            trailRender.time = - traiTime;
        }
    }

    IEnumerator DelayShowTrail()
    {
        // Yielding 0 waits exactly one frame before the positive trail time is put back.
        yield return 0;
        trailRender.time = traiTime;
    }
}
