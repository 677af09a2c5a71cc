/*
 * Moves target to adjustPosition while referenceTarget is active, or back to its wake-time local
 * position otherwise. It then fires onAdjustPosition. Start applies this once and disables the
 * component; re-enabling it reapplies it on the next LateUpdate.
 */
using UnityEngine;

public class UIAdjustPosition : UIAdjust {
    public UnityEngine.Transform target;
    public UnityEngine.GameObject referenceTarget;

    public Vector3 adjustPosition = Vector3.zero;

    public OnAdjust onAdjustPosition;

    private Vector3 mInitPos;

    protected override void Awake () {
        base.Awake();
        if(target == null){
            target = this.transform;
        }
        // Captured in Awake, before Start can move target, so the fallback is always the authored
        // position.
        mInitPos = target.localPosition;
    }
    
    void Start() {
        AdjustPosition();
        enabled = false;
    }
    
    [ContextMenu("Execute")]
    public void AdjustPosition() {
        if (target != null && referenceTarget != null) {
            if (referenceTarget.activeSelf) {
                target.localPosition = adjustPosition;
            }else{
                target.localPosition = mInitPos;
            }
        }

        // The callback fires even when target or referenceTarget is null and nothing moved.
        if(onAdjustPosition != null){
            onAdjustPosition();
        }
    }

    void LateUpdate () {
        AdjustPosition();
        enabled = false;
    }


}
