#if UNITY_EDITOR
using UnityEditor;
#endif
using UnityEngine;

[ExecuteInEditMode]
public class FogParam : MonoBehaviour
{
   public float FogDensity;
   float lastFogDensity;
  
	// Use this for initialization
	void Start ()
    {
        lastFogDensity = FogDensity;
        RenderSettings.fogDensity = FogDensity; 
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (lastFogDensity != FogDensity)
        {
            lastFogDensity = FogDensity;
            RenderSettings.fogDensity = FogDensity;
        }
	}
}
