/*
 * Owns every StripeInstance and the shared pool of StripeNode objects in static lists. Its
 * component, created on the script root through Instance, drives all instances from LateUpdate so
 * each batched mesh is rebuilt once per frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class StripeMgr : MonoBehaviour {
    static StripeMgr instance = null;

    static List<StripeInstance> stripeInstances = new List<StripeInstance>();
    static List<StripeNode> freeNodes = new List<StripeNode>();
    static List<StripeNode> usedNodes = new List<StripeNode>();
    public static StripeMgr Instance() {
        if (instance == null) {
            instance = ScriptRootGO.GetComponent<StripeMgr>();
        }
        
        return instance;
    }
    
    void Awake() {
    }
    
    // Use this for initialization
    void Start() {
    }
    
    void LateUpdate() {
        foreach (StripeInstance stripeInst in stripeInstances) {
            stripeInst.LateUpdate();
        }
    }
    
    public static StripeNode GetFreeNode() {
        StripeNode node;

        // Reuses the oldest freed node first; callers overwrite all of its fields before use.
        if (freeNodes.Count > 0) {
            node = freeNodes[0];
            freeNodes.RemoveAt(0);
        }
        else {
            node = new StripeNode();
        }

        usedNodes.Add(node);
        return node;
    }

    public static void RecycleNode(StripeNode node) {
        if (node == null)
            return;

        freeNodes.Add(node);
        usedNodes.Remove(node);
    }

    public StripeInstance GetStripeInstance(Stripe stripe) {
        StripeInstance sInst = null;
        // A stripe joins an instance whose material name hashes the same and which still has
        // budget for MaxSegment*2 more vertices; otherwise a new instance is made.
        int matHashCode = stripe.material.name.GetHashCode();
        foreach (StripeInstance s in stripeInstances) {
            if (s.matHashCode == matHashCode && s.Check(stripe.MaxSegment)) {
                sInst = s;
                break;
            }
        }

        if (sInst == null) {
            sInst = new StripeInstance(stripe.material);
            stripeInstances.Add(sInst); 
        }

        return sInst;
    }
}
