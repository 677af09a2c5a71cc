/*
 * Once the component starts, each frame lowers sliceAmount and writes _DissolvePower as 0.65 plus
 * a scaled sliceAmount, stopping once the shader value falls below -0.5.
 */
using UnityEngine;

public class DissolveOnSceneLoad : MonoBehaviour
{

    private float sliceAmount;
    private bool dissolve;

    public float dissolveSpeed = 0.1f;

    void Start()
    {
        dissolve = true;
    }

    	// Update is called once per frame
    void Update()
    {
        if(dissolve){
            sliceAmount -= Time.deltaTime * dissolveSpeed;
            // sliceAmount starts at 0 and only decreases, and Mathf.Sin(0.9f) is about 0.783. The
            // value therefore falls below -0.5 once sliceAmount passes about -1.47, which takes
            // about 14.7 seconds at the default speed of 0.1.
            transform.renderer.material.SetFloat("_DissolvePower",  0.65f + Mathf.Sin(0.9f) * sliceAmount);

            if(renderer.material.GetFloat("_DissolvePower")< -0.5f){
                dissolve = false;
            }
        }        
    }
}
