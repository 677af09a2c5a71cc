/*
 * Lazily created singleton, added to the ScriptRootGO root object, that ticks every registered
 * DelayActive once per frame.
 */
using UnityEngine;
using System.Collections.Generic;



public class DelayActiveMgr : MonoBehaviour 
{
    static DelayActiveMgr instance = null;
    public static DelayActiveMgr Instance()
    {
        if (instance == null) instance = ScriptRootGO.RootGO().AddComponent<DelayActiveMgr>();
        return instance;
    }
    List<DelayActive> delays;
    List<DelayActive> dels;
    void Awake()
    {
        delays = new List<DelayActive>();
        dels = new List<DelayActive>();
    }

    public void AddInstance(DelayActive delay)
    {
        // A duplicate registration is ignored.
        foreach (DelayActive d in delays)
        {
            if (d == delay) return;
        }
        delay.bInMgr = true;
        delays.Add(delay);
    }

    public void RemoveInstance(DelayActive delay)
    {
        delay.bInMgr = false;
        delays.Remove(delay);
    }

    void Update()
    {
        foreach (DelayActive delay in delays)
        {
            delay.UpdateDelay();
            // Finished instances are collected and removed after the loop, because removing from
            // delays while iterating over it would throw.
            if (!delay.enabled) dels.Add(delay);
        }
        foreach (DelayActive delay in dels)
        {
            RemoveInstance(delay);
        }
        dels.Clear();
    }

    void OnDestroy()
    {
        delays.Clear();
        dels.Clear();
    }
}
