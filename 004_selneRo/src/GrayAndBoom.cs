/*
 * Pushes the gray and bloom values into the UITexture's dynamic material as _gray and _uvOffset,
 * in edit mode as well as play mode. Update writes each value only when it changes, and writes
 * both again whenever the texture hands out a different material instance.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GrayAndBoom : MonoBehaviour {
    /// <summary>
    /// Last values written to the material; Update compares against them each frame.
    /// </summary>
    bool lastGray;
    float lastBloom;

    public bool gray;
    public float bloom;
    
    UITexture _uiTex;
    Material _lastMat;

	// Use this for initialization
	void Start () {
        _uiTex = GetComponent<UITexture>();
	}
	
	// Update is called once per frame
	void Update () {
      
        if (lastGray != gray && _uiTex.DynamicMat != null)
        {
            lastGray = gray;
            // The mapping is inverted: gray true writes 0 to _gray and false writes 1.
            if (gray)
            {
                _uiTex.DynamicMat.SetFloat("_gray", 0.0f);
            }
            else
            {
                _uiTex.DynamicMat.SetFloat("_gray", 1.0f);
            }
        }

         
            if (bloom != lastBloom && _uiTex.DynamicMat != null)
            {
                lastBloom = bloom;
                _uiTex.DynamicMat.SetFloat("_uvOffset", bloom);

            }
        // A newly assigned material does not carry the earlier writes, so both properties are
        // reapplied to it.
        if (_uiTex.DynamicMat != _lastMat)
            {
                _lastMat = _uiTex.DynamicMat;
                if (gray)
                {
                    _uiTex.DynamicMat.SetFloat("_gray", 0.0f);
                }
                else
                {
                    _uiTex.DynamicMat.SetFloat("_gray", 1.0f);
                }
                _uiTex.DynamicMat.SetFloat("_uvOffset", bloom);
            }
	}

    void Awake()
    {
        // Awake runs before Start, so the XData values are in place before the first Update.
        var xData = GetComponent<XDataGrayAndBoom>();
        if (xData != null)
        {
            enabled = xData.enabled;
            gray = xData.gray;
            bloom = xData.bloom;
        }
    }
}
