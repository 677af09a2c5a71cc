using UnityEngine;

public class UpdateParticleStartAngle : MonoBehaviour 
{
	public ParticleSystem _particle;
	
	Transform _trans;
	float _value;
	// Use this for initialization
	void Start () 
	{
		_trans = transform;
		// Degrees-to-radians factor: a y angle of 90° gives about 1.571.
		_value  = (Mathf.PI / 180f);
	}
	
	// Update is called once per frame
	void Update () 
	{
		_particle.startRotation = _trans.rotation.eulerAngles.y *  _value;
	}
}
