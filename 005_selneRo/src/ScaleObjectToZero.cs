/*
 * Each LateUpdate snaps the local scale. At or below _MinScale on x it becomes exactly zero; above
 * 0.8 on x it returns to the scale recorded in Start.
 */
using UnityEngine;

public class ScaleObjectToZero : MonoBehaviour {
    public float _MinScale = 1e-45f;
    Transform _transform;
    Vector3 _Scale;
	void Start () {
        _transform = transform;
        _Scale = _transform.localScale;
	}
	
	// Update is called once per frame
	void LateUpdate () 
    {
        // Only the x component is tested. Between the two thresholds, the scale is left as
        // whatever else set it.
        if (_transform.localScale.x <= _MinScale)
        {
            _transform.localScale = Vector3.zero;
        }

        else if(transform.localScale.x > 0.8)
        {
            _transform.localScale = _Scale;
        }
	}
}
