/*
 * Holds arrays of agree and refuse light objects, bound on Awake.
 */
using UnityEngine;

public class XDataCapitulateVoteType : MonoBehaviour {
	public	GameObject[] agreeLights;
	public	GameObject[]	refuseLights;
    void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
    }
}
