/*
 * Swaps a renderer's material to a dissolve variant of its shader when the component is enabled,
 * then animates the dissolve over time. Start finds the variant shader, caches the property ID and
 * disables the component, so the effect begins only when something re-enables it. OnEnable sets
 * colors, edge and a randomly offset pattern, and Update lowers the dissolve power each frame
 * until it passes the edge.
 */
using UnityEngine;

public class DissolveOnEnable : MonoBehaviour {
	public Shader dissolveShader;
	public Texture2D dissolvePattern;
	public Color dissolveColor0;
	public Color dissolveColor1;
	public Color dissolveColor2;
	public Vector2 dissolveTexScale = new Vector2(1,1);
	public float dissolveSpeed = 0.1f;
	public float dissolveEdge = -0.05f;
	
	private float sliceAmount;
	private bool dissolve;

	private int idDissolvePower;


	void Start () {		
		if(renderer!=null){
			if(renderer.material.shader.name=="Character/NGCharShader_Base" || renderer.material.shader.name=="Mobile/Diffuse" || renderer.material.shader.name=="Custom/Unlit"){				
				dissolveShader =  Shader.Find( renderer.material.shader.name +"_Dissolve");				
				idDissolvePower = Shader.PropertyToID("_DissolvePower");
			}
		}		
		enabled=false;		
	}
	void OnEnable(){
		// Only the three shaders named in Start get a dissolve shader; any other material is left
		// untouched.
		if(dissolveShader==null) return;		
		renderer.material.shader = dissolveShader;		
		renderer.material.SetColor("_DissolveColor0",dissolveColor0);
		renderer.material.SetColor("_DissolveColor1",dissolveColor1);
		renderer.material.SetColor("_DissolveColor2",dissolveColor2);
		renderer.material.SetVector("_DissolveEdge", new Vector4(dissolveEdge,dissolveEdge/2f, dissolveEdge/3f,0.0f) );							
		renderer.material.SetTexture("_DissolveTex",dissolvePattern);
		renderer.material.SetTextureOffset("_DissolveTex", new Vector2( Random.Range(1.0f,10.0f), Random.Range(1.0f,10.0f)));
		renderer.material.SetTextureScale("_DissolveTex", dissolveTexScale);		
		dissolve = true;
		sliceAmount = 0;
	}
	void Update () {
		if(dissolve){
			sliceAmount -= Time.deltaTime * dissolveSpeed;			
			
			float offset = ( 0.65f + sliceAmount);			
			renderer.material.SetFloat( idDissolvePower, offset);			
			// Power starts at 0.65 and falls by dissolveSpeed per second; with the defaults 0.1
			// and -0.05 it stops after 7 seconds.
			if(offset - dissolveEdge <0){				
				dissolve = false;
			}
		}		
	}
}
