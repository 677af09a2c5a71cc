/*
 * Shrinks this object to zero scale while its parent has other children, and restores the scale
 * saved in Start once it is the parent's only child.
 */
using UnityEngine;

public class AIObjectDisp : MonoBehaviour {
	
	private Transform _transform;
	
	private Transform _ptransform;
	// Use this for initialization
	void Start () {
		
		_transform = transform;
		
		if (_transform.parent != null)
		{
			_ptransform = _transform.parent;
		}
		
		_Scale = _transform.localScale;
	}
	private Vector3 _Scale;
	
	// Update is called once per frame
	void LateUpdate () {
		if (_ptransform.childCount>1)
		{
			_transform.localScale = Vector3.zero;
		} else {
			if (_transform.localScale == Vector3.zero)
			{
				_transform.localScale = _Scale;
			}
		}
	}
}
