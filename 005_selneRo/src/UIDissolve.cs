/*
 * Pushes dissolve settings onto a UITexture's dynamic material, in edit mode as well as play mode.
 * Awake first copies the settings and the enabled state from an XDataUIDissolve on the same
 * object, if there is one. Start finds the UITexture. Update writes every setting whenever the
 * dynamic material instance changes. Otherwise, it writes each setting only when its public value
 * differs from the private copy last sent.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIDissolve : MonoBehaviour {

    public Color Color1 = Color.white;
    public Color Color2 = Color.white;
    public Color Color3 = Color.white;
    public float DissolvePower = 0.75f;
    public Texture2D disTex = null;

    private UITexture _uiTex = null;
    private Texture2D _disTex = null;
    private Material _lastMat = null;

    /// <summary>
    /// These private copies hold the values last sent by the change checks. They do not hold the
    /// values sent by the new-material branch.
    /// </summary>
    private Color _Color1 = Color.white;
    private Color _Color2 = Color.white;
    private Color _Color3 = Color.white;
    /// <summary>
    /// This starts at 0.65 while the public default is 0.75, so the default power counts as changed
    /// on the first pass.
    /// </summary>
    private float _DissolvePower = 0.65f;

	void Start () {
        _uiTex = GetComponent<UITexture>();
	}
	
    void Update()
    {
        // Nothing is written until both the UITexture and its dynamic material exist.
        if (_uiTex != null && _uiTex.DynamicMat != null)
        {
            // All dissolve properties are reassigned whenever UITexture swaps in a new dynamic
            // material.
            if(_lastMat != _uiTex.DynamicMat)
            {
                _lastMat = _uiTex.DynamicMat;
                _uiTex.DynamicMat.SetTexture("_DissolveTex", disTex);
                _uiTex.DynamicMat.SetColor("_DissolveEmissionColor", Color1);
                _uiTex.DynamicMat.SetColor("_DissolveEmissionColor2", Color2);
                _uiTex.DynamicMat.SetColor("_DissolveEmissionColor3", Color3);
                _uiTex.DynamicMat.SetFloat("_DissolvePower", DissolvePower);
            }

            // The texture is compared by reference. If both are null, nothing is written.
            if (disTex != _disTex)
            {
                _disTex = disTex;
                _uiTex.DynamicMat.SetTexture("_DissolveTex", _disTex);
            }

            // The colors start equal to their private copies at white. An unchanged white is
            // therefore sent only by the new-material branch.
            if (Color1 != _Color1)
            {
                _Color1 = Color1;
                _uiTex.DynamicMat.SetColor("_DissolveEmissionColor", _Color1);
            }

            if (Color2 != _Color2)
            {
                _Color2 = Color2;
                _uiTex.DynamicMat.SetColor("_DissolveEmissionColor2", _Color2);
            }

            if (Color3 != _Color3)
            {
                _Color3 = Color3;
                _uiTex.DynamicMat.SetColor("_DissolveEmissionColor3", _Color3);
            }

            // On the first frame with a material, a value that differs from its private copy is
            // written twice: once by the branch above and once here.
            if (DissolvePower != _DissolvePower)
            {
                _DissolvePower = DissolvePower;
                _uiTex.DynamicMat.SetFloat("_DissolvePower", _DissolvePower);
            }
        }
    }

    void Awake()
    {
        // The XDataUIDissolve values replace whatever was set in the inspector. Because this runs
        // in Awake, they are in place before Start and the first Update.
        XDataUIDissolve dissolve = GetComponent<XDataUIDissolve>();
        if (dissolve != null)
        {
            // Copying a disabled state stops Update from running for this component.
            enabled = dissolve.enabled;
            Color1 = dissolve.Color1;
            Color2 = dissolve.Color2;
            Color3 = dissolve.Color3;
            DissolvePower = dissolve.DissolvePower;
            disTex = dissolve.disTex;
        }
    }
}
