/*
 * Keeps its object hidden for DelayTime seconds. When DelayTime is positive, Awake deactivates the
 * object and registers it with DelayActiveMgr, which calls UpdateDelay every frame.
 */
using UnityEngine;

public class DelayActive : MonoBehaviour
{
    [HideInInspector]
    public bool bInMgr = false;
    public float DelayTime = 1;
    float timeLeft = 0;

    void Awake()
    {
        if (DelayTime > 0)
        {
            timeLeft = DelayTime;
            this.gameObject.SetActive(false);
            DelayActiveMgr.Instance().AddInstance(this);
        }
    }

    public void UpdateDelay()
    {
        // The countdown pauses while the parent is inactive in the hierarchy.
        if(this.transform.parent != null && !this.transform.parent.gameObject.activeInHierarchy) return;
        timeLeft -= Time.deltaTime;
        if (timeLeft <= 0)
        {
            // Disabling the component tells the manager to drop this instance after its loop.
            this.enabled = false;
            this.gameObject.SetActive(true);
            timeLeft = 0;
        }
    }

    void OnDestroy()
    {
        if (bInMgr)
        {
            DelayActiveMgr.Instance().RemoveInstance(this);
        }
    }
}
