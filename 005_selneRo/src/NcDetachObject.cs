/*
 * Adds a component to a parent object that records a linked object, and passes runtime effect
 * speed changes on to that linked object.
 */
using UnityEngine;

public class NcDetachObject : NcEffectBehaviour
{
	public	GameObject		m_LinkGameObject = null;

	public	static void Create( GameObject parentObj, GameObject linkObject )
	{
		NcDetachObject	clone = parentObj.AddComponent< NcDetachObject >();

		clone.m_LinkGameObject = linkObject;
	}

	public override	void	OnUpdateEffectSpeed( float fSpeedRate, bool bRuntime )
	{
		if( bRuntime )
		{
			AdjustSpeedRuntime( m_LinkGameObject, fSpeedRate );
		}
	}
}
