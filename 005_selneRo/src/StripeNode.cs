/*
 * One cross-section of a trail: its two edge points and remaining lifetime in seconds, pooled by
 * StripeMgr.
 */
using UnityEngine;

public class StripeNode {
    public Vector3 startPos;
    public Vector3 endPos;
    public float liveTime;

    public StripeNode() {
        startPos = endPos = Vector3.zero;
        liveTime = 0f;
    }

    public StripeNode(Vector3 start, Vector3 end, float time) {
        startPos = start;
        endPos = end;
        liveTime = time;
    }
}
