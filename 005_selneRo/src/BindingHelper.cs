/*
 * Lets a child ignore its parent's movement, rotation or scale. Each frame it restores the world
 * values captured in Start, and with no parent it does nothing.
 */
using UnityEngine;

public class BindingHelper : MonoBehaviour {

	public bool FollowPos = true;
	public bool FollowPosNoRot = false;
	public bool FollowRot = true;
	public bool FollowScale = true;
	
	private Vector3 startWPos;
	private Vector3 startLPos;
	private Quaternion startWRot;
	private Vector3 startWScale;
	// Use this for initialization
	void Start () {
		if ( transform.parent == null )
		{
			return;
		}
		
		startLPos = transform.localPosition;
		startWPos = transform.position;
		startWRot = transform.rotation;
		startWScale = transform.lossyScale;
	}
	
	void UpdateBinding()
	{
		if ( transform.parent == null )
		{
			return;
		}
		
		if ( FollowPosNoRot )
		{
			// Follows the parent's position but adds the starting local offset unrotated, so
			// parent rotation does not swing the object around.
			transform.position = transform.parent.position + startLPos;
		}
		else
		{
			if ( !FollowPos )
			{
				transform.position = startWPos;
			}
		}
		
		if ( !FollowRot )
		{
			transform.rotation = startWRot;
		}
		
		if ( !FollowScale )
		{
			Vector3 _scale = startWScale;
			// Dividing the starting world scale by the parent's keeps the world scale fixed.
			// Parent axes below 0.0001, including negative ones, are left undivided.
			if ( transform.parent.lossyScale.x >= 0.0001f )
			{
				_scale.x /= transform.parent.lossyScale.x;
			}
			if ( transform.parent.lossyScale.y >= 0.0001f )
			{
				_scale.y /= transform.parent.lossyScale.y;
			}
			if ( transform.parent.lossyScale.z >= 0.0001f )
			{
				_scale.z /= transform.parent.lossyScale.z;
			}
			
			transform.localScale = _scale;
		}
	}
	
	// Update is called once per frame
	void Update () {
		
		UpdateBinding();
	}
}
