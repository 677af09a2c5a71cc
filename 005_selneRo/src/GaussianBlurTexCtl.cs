/*
 * Gives a UITexture a blurred copy of its own texture. Start records the original and registers
 * with GaussianBlurTexCtlMgr, which blurs during rendering and then calls BindTexture. This class
 * owns the target render texture and raises needRefresh when a new blur is needed.
 */
using UnityEngine;

public class GaussianBlurTexCtl : MonoBehaviour
{
    [HideInInspector]
    public Texture orgTex = null;
    UITexture uiTex = null;
    [HideInInspector]
    public RenderTexture blurredTex = null;

    public float SampleStep = 0.5f;
    float lastStep = 0f;
    public bool Static = true;
    
    [HideInInspector]
    public GaussianBlurTexCtl refCtrl = null;
    [HideInInspector]
    public bool needRefresh = false;

    /// <summary>
    /// Returns the shared controller's result first, then this one's blurred texture, then the
    /// unblurred source.
    /// </summary>
    public Texture texture
    {
        get
        {
            if (refCtrl != null)
            {
                return refCtrl.texture;
            }
            if (blurredTex != null)
            {
                return blurredTex;
            }
            if (orgTex != null)
            {
                return orgTex;
            }
            return null;
        }
    }

	// Use this for initialization
	void Start ()
    {
        uiTex = GetComponent<UITexture>();
        if (uiTex != null)
        {
            orgTex = uiTex.mainTexture;
            GaussianBlurTexCtlMgr.AddCtrl(this);
        }
        // lastStep starts at 0, so any non-zero SampleStep asks for a first blur.
        needRefresh = lastStep != SampleStep;
        lastStep = SampleStep;
	}

    void OnDestroy()
    {
        if (blurredTex != null)
        {
            DestroyImmediate(blurredTex);
            blurredTex = null;
        }
        GaussianBlurTexCtlMgr.RemoveCtrl(this);
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (uiTex == null)
        {
            return;
        }
        if (refCtrl != null)
        {
            // When a render texture has lost its contents (IsCreated false), it is recreated and
            // the owner is flagged for a fresh blur.
            if (refCtrl.blurredTex != null && !refCtrl.blurredTex.IsCreated())
            {
                refCtrl.blurredTex.Create();
                refCtrl.needRefresh = true;
            }
        }
        else
        {
            if (blurredTex != null && !blurredTex.IsCreated())
            {
                blurredTex.Create();
                needRefresh = true;
            }
        }
        // Static controllers ignore later SampleStep edits. Dynamic ones clamp the step to
        // 0.001..16 and re-blur when it changes.
        if (Static) return;
        SampleStep = Mathf.Clamp(SampleStep, 0.001f, 16f);
        if (lastStep != SampleStep)
        {
            lastStep = SampleStep;
            needRefresh = true;
        }
	}

    public void Prepare()
    {
        if (blurredTex == null)
        {
            CreateRendetTexture(orgTex);
        }
    }

    public void BindTexture()
    {
        uiTex.mainTexture = texture;
        needRefresh = false;
    }

    void CreateRendetTexture(Texture src)
    {
        if (src == null)
        {
            if (blurredTex != null)
            {
                DestroyImmediate(blurredTex);
                blurredTex = null;
            }
            return;
        }
        // Reallocates only when missing or when the source size differs, so the target matches the
        // source resolution.
        if (blurredTex == null || blurredTex.width != src.width || blurredTex.height != src.height)
        {
            blurredTex = new RenderTexture(src.width, src.height, 0);
            blurredTex.name = src.name + "_Blurred";
            blurredTex.hideFlags = HideFlags.HideAndDontSave;
        }
    }

}
