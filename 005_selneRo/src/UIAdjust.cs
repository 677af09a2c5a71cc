/*
 * Base component providing an overridable Awake and a parameterless callback delegate type for
 * subclasses.
 */
using UnityEngine;

public class UIAdjust : MonoBehaviour {
    public delegate void OnAdjust();

    protected virtual void Awake () {
    }
}
