/*
 * Destroys its whole game object in Awake, so the object does not outlive its initialization.
 */
using UnityEngine;

public class NcDontActive : NcEffectBehaviour
{
	void Awake()
	{
		UnityEngine.Object.Destroy( this.gameObject );
	}

	void	OnEnable()
	{
	}
}
