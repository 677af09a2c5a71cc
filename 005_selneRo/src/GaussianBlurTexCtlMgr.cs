/*
 * Blurs the textures of all registered GaussianBlurTexCtl components and lets identical static
 * ones share one result. The controller list is static. The component instance, created on the
 * first AddCtrl, owns the blur material and scratch buffers. After each render, OnRenderObject
 * blurs every owning controller that needs a refresh, then binds each controller's texture.
 */
using UnityEngine;
using System.Collections.Generic;

public class GaussianBlurTexCtlMgr : MonoBehaviour
{
    static List<GaussianBlurTexCtl> blurCtrls = new List<GaussianBlurTexCtl>();
    static GaussianBlurTexCtlMgr instance = null;
    static void InitMgr()
    {
        if (instance == null)
        {
            instance = ScriptRootGO.RootGO().AddComponent<GaussianBlurTexCtlMgr>();
        }
    }

    /// <summary>
    /// A removed follower simply leaves the list. A removed owner hands over: the first follower
    /// found becomes the new owner with needRefresh set, and every other follower is repointed to
    /// it.
    /// </summary>
    public static void RemoveCtrl(GaussianBlurTexCtl blur)
    {
        GaussianBlurTexCtl newBlurred = blur.refCtrl;
        blur.refCtrl = null;
        if (newBlurred != null)
        {
            blurCtrls.Remove(blur);
            return;
        }
        foreach (GaussianBlurTexCtl other in blurCtrls)
        {
            if (blur != other && other.refCtrl == blur)
            {
                if (newBlurred == null)
                {
                    newBlurred = other;
                    other.needRefresh = true;
                }
                if (other == newBlurred)
                {
                    other.refCtrl = null;
                }
                else
                {
                    other.refCtrl = newBlurred;
                }
            }
        }
        blurCtrls.Remove(blur);
    }

    public static void AddCtrl(GaussianBlurTexCtl blur)
    {
        InitMgr();
        // Only static controllers share. A match needs the same source texture and SampleStep, and
        // the link goes to the matched controller's owner, so links stay one level deep.
        if (blur.Static)
        {
            foreach (GaussianBlurTexCtl other in blurCtrls)
            {
                if (other.orgTex == blur.orgTex && other.Static && other.SampleStep == blur.SampleStep)
                {
                    if (other.refCtrl != null)
                    {
                        blur.refCtrl = other.refCtrl;
                    }
                    else
                    {
                        blur.refCtrl = other;
                    }
                    break;
                }
            }
        }
        blurCtrls.Add(blur);
    }

    RenderTexture swapA;
    RenderTexture swapB;
    int width = 0;
    int height = 0;
    /// <summary>
    /// The source size is divided by this for the scratch buffers; for example, 1024x512 with 4
    /// gives 256x128.
    /// </summary>
    public int DownScalar = 4;
    Material blurMat;

    // Use this for initialization
    void Start ()
    {
        if (blurMat == null)
        {
            blurMat = new Material(Shader.Find("Custom/GaussianBlur"));
        }
	}

    void OnDestroy()
    {
        if (blurMat != null)
        {
            Destroy(blurMat);
            blurMat = null;
        }
        ReleaseTemp();
    }

    void ReleaseTemp()
    {
        if (swapA != null)
        {
            DestroyImmediate(swapA);
            swapA = null;
        }
        if (swapB != null)
        {
            DestroyImmediate(swapB);
            swapB = null;
        }
    }


    void OnRenderObject()
    {
        foreach (GaussianBlurTexCtl ctrl in blurCtrls)
        {
            // Followers are never blurred, but BindTexture still runs for every controller.
            if (ctrl.refCtrl == null && ctrl.needRefresh)
            {
                ctrl.Prepare();
                BlurImage(ctrl.orgTex, ctrl.blurredTex, ctrl.SampleStep);
            }
            ctrl.BindTexture();
        }
    }

    void CreateBuffers(Texture src)
    {
        int nw = src.width / DownScalar;
        int nh = src.height / DownScalar;
        // New buffers are made when the size changes, otherwise only the missing ones. Because
        // ReleaseTemp runs after each blur, each blur normally allocates both again.
        if (nw != width || nh != height)
        {
            swapA = new RenderTexture(nw, nh, 0);
            swapA.hideFlags = HideFlags.HideAndDontSave;
            swapB = new RenderTexture(nw, nh, 0);
            swapB.hideFlags = HideFlags.HideAndDontSave;
        }
        else
        {
            if (swapA == null)
            {
                swapA = new RenderTexture(nw, nh, 0);
                swapA.hideFlags = HideFlags.HideAndDontSave;
            }
            if (swapB == null)
            {
                swapB = new RenderTexture(nw, nh, 0);
                swapB.hideFlags = HideFlags.HideAndDontSave;
            }
            
        }
        width = nw;
        height = nh;
    }

    void BlurImage(Texture src, RenderTexture blurredTex, float sample)
    {
        if (src == null || blurredTex == null)
        {
            return;
        }
        if (sample < 0.01f)
        {
            return;
        }
        CreateBuffers(src);
        // Pass 0 draws the source into the small buffer. Pass 1 then runs along x into swapB and
        // along y into the target. The offsets are the step in buffer texels as UV: a step of 0.5
        // on 256x128 gives about 0.00195 across and 0.0039 down.
        Graphics.Blit(src, swapA, blurMat, 0);
        float stepXOffset = sample / width;
        float stepYOffset = sample / height;
        blurMat.SetVector("sampleDir", new Vector4(stepXOffset, 0, 0, 0));
        Graphics.Blit(swapA, swapB, blurMat, 1);
        blurMat.SetVector("sampleDir", new Vector4(0, stepYOffset, 0, 0));
        Graphics.Blit(swapB, blurredTex, blurMat, 1);
        ReleaseTemp();
    }
}
