using UnityEngine;

/// <summary>
/// Every Unity message here is empty, so the component adds no behavior.
/// </summary>
public class EffectScriptSample : NcEffectBehaviour
{

	// Use this for initialization
	void	Awake()
	{
	}

	void	Start ()
	{
	}
	
	// Update is called once per frame
	void Update()
    {
    }

    void FixedUpdate()
	{
	}

    public void LateUpdate()
	{

	}

	void	OnDrawGizmos()
	{
	
	}

}
