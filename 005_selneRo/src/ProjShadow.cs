/*
 * Feeds a planar-projection shadow shader. Start caches the shader property IDs once, and every
 * frame Update writes four values into this renderer's material: the projection direction, the
 * fade settings, a horizontal ground plane and the root's world position.
 */
using UnityEngine;

public class ProjShadow : MonoBehaviour 
{
	public float ShadowInvLen = 0.4f;
	public float ShadowFadeDist = 2f;
	public float ShadowFadePower = 16f;
	public float ShadowFadeScale = 0.4f;
	public Vector3 ShadowProjDir = new Vector3 (0.2951412f, 0.7954406f, -0.5293071f);
	/// <summary>
	/// Transform whose position sets the ground plane height and the world position; Start falls
	/// back to this object's own transform when it is unset.
	/// </summary>
	public Transform Root;
	
	//inner
	private int idShadowProjDir;
	private int idShadowFadeParams;
	private int idShadowPlane;	
	private int idWorldPos;	
	
	public void SetRootTrans(Transform trans)
	{
		Root = trans;
	}
	
	// Use this for initialization
	void Start () 
	{
		if(null== renderer)
		{
			return ;
		}
		
		if(null == Root)
		{
			Root = transform;
		}
			
		idShadowPlane		= Shader.PropertyToID("_ShadowPlane");
		idShadowProjDir		= Shader.PropertyToID("_ShadowProjDir");
		idShadowFadeParams	= Shader.PropertyToID("_ShadowFadeParams");
		idWorldPos			= Shader.PropertyToID("_WorldPos");
		
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(null == Root || null== renderer || false== renderer.enabled)
		{
			return ;
		}
		
		renderer.material.SetVector(idShadowProjDir, new Vector4(ShadowProjDir.x, ShadowProjDir.y, ShadowProjDir.z, 0f));
		// Packs the four fade settings into one vector in the order distance, power, scale,
		// inverse length.
		renderer.material.SetVector(idShadowFadeParams, new Vector4(ShadowFadeDist, ShadowFadePower, ShadowFadeScale, ShadowInvLen));
		// Plane packed as normal (0,1,0) and height; a root at y = 2 gives w = 2.05, keeping the
		// plane slightly above the root.
		renderer.material.SetVector (idShadowPlane,new Vector4(0f,1f,0f,Root.position.y + 0.05f));
		renderer.material.SetVector (idWorldPos,Root.position);
	}
}
