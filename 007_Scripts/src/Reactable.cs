/*
 * Asset holding JSON text hidden from the inspector and a node count that defaults to 1.
 */
using UnityEngine;

public class Reactable : ScriptableObject
{
    [HideInInspector]
    public string json;

    public int FrameNodeCount = 1;
}
