/*
 * Scales the intensity of this object's Light, or of every Light under it when Recursive is set,
 * by a factor clamped to 0.01–100. Start applies the factor once and records it. ApplyChange then
 * multiplies by the ratio of the new factor to the recorded one, so the lights stay at their
 * starting intensity times the current factor.
 */
using UnityEngine;

public class LightScale : MonoBehaviour {

	public float LightIntensityScale =1.0f;
	public bool Recursive = true;
	private float preLightScale  =1.0f;


	public void ApplyChange(){		
		if( preLightScale != LightIntensityScale){
			LightIntensityScale = Mathf.Clamp(LightIntensityScale, 0.01f,100.0f);

			// Going from 2 to 4 multiplies each intensity by 2, removing the old factor and
			// applying the new one.
			float durationScale = LightIntensityScale / preLightScale;			
			preLightScale  =LightIntensityScale;
			
			if(Recursive){
				Light[] objectsLight = GetComponentsInChildren<Light>();
				foreach( Light obj in objectsLight){
					obj.intensity *=durationScale; 
				}
			}
			else{
				Light obj = GetComponent<Light>();
				if(obj != null){
					obj.intensity *=durationScale; 
				}
			}			
		}
	}
	
	// Use this for initialization
	void Start () {

		LightIntensityScale = Mathf.Clamp(LightIntensityScale, 0.01f,100.0f);
		preLightScale   = LightIntensityScale;
		
		if(Recursive){
			Light[] objectsLight = GetComponentsInChildren<Light>();
			foreach( Light obj in objectsLight){
				obj.intensity *=LightIntensityScale; 
			}
		}
		else{
			Light obj = GetComponent<Light>();
			if(obj != null){
				obj.intensity *=LightIntensityScale; 
			}
		}		
	}
	void OnDestry(){
		
		LightIntensityScale = Mathf.Clamp(LightIntensityScale, 0.01f,100.0f);
		
		if(Recursive){
			Light[] objectsLight = GetComponentsInChildren<Light>();
			foreach( Light obj in objectsLight){
				obj.intensity /=LightIntensityScale; 
			}
		}
		else{
			Light obj = GetComponent<Light>();
			if(obj != null){
				obj.intensity /=LightIntensityScale; 
			}
		}	
	}
}
