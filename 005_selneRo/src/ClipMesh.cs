/*
 * Draws a unit quad that can be trimmed like a radial fill. Awake sets the material's render queue
 * and sorting layer and builds the full quad. Update turns the parent, not the quad, toward
 * cameraRoot each frame. FilledFill rebuilds the four corners and UVs and hands them to RadialCut,
 * which turns the fill amount into an angle and calls two overloads that move position and UV
 * corners the same way; the trimmed arrays are then written into the mesh.
 */
using UnityEngine;
using System.Collections.Generic;


public class ClipMesh : MonoBehaviour
{
    MeshFilter meshFilter;
    public Transform cameraRoot;
    Transform root;
    public string sortingLayername = "ShowEffect";
    float frameTime = 0.033f;


    const float halfPI = Mathf.PI * 0.5f;
    Vector3[] mTempPos = new Vector3[4];
    Vector2[] mTempUVs = new Vector2[4];
    /// <summary>
    /// Two triangles share the diagonal from corner 0 to corner 2. Collapsing corners 1 and 2, or 2
    /// and 3, onto each other leaves a wedge fanned out from corner 0.
    /// </summary>
    int[] mTri = new int[] { 0, 1, 2, 0, 2, 3 };
    //定义材质的RenderQueue，不指定的话，模型的RenderQueue为3000，特效的为3001，时序问题导致不能产生裁剪效果
    public int RQueue = 3000;
    float mLastFillAmount = 1.0f;
    // Use this for initialization
    void Awake()
    {
        meshFilter = gameObject.GetComponent<MeshFilter>();
        root = transform.parent;
        // Reading renderer.material gives this object its own material instance, so the queue
        // change does not reach other users of the same asset.
        renderer.material.renderQueue = RQueue;
        renderer.sortingLayerName = sortingLayername;
        FilledFill(1f);
    }

	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (cameraRoot != null && root != null)
        {
            root.LookAt(cameraRoot);
        }
	}

    void OnDestroy()
    {
    }

    void SetPixel()
    {
    }


    public void FilledFill(float mFillAmount)
    {
        // Near-zero fill returns early and leaves the mesh from the last call in place, not an
        // empty mesh.
        if (mFillAmount < 0.001f)
            return;

        // The quad lies in the local XZ plane (y = 0), and its UVs repeat x and z, so one cut fits
        // both arrays.
        mTempPos[0] = new Vector3(0f, 0f, 0f);
        mTempPos[1] = new Vector3(0f, 0f, 1f);
        mTempPos[2] = new Vector3(1f, 0f, 1f);
        mTempPos[3] = new Vector3(1f, 0f, 0f);

        mTempUVs[0] = new Vector2(0f, 0f);
        mTempUVs[1] = new Vector2(0f, 1f);
        mTempUVs[2] = new Vector2(1f, 1f);
        mTempUVs[3] = new Vector2(1f, 0f);
        bool invert = false;

        List<Vector3> verts = new List<Vector3>();
        List<Vector2> uvs = new List<Vector2>();
        if (mFillAmount < 1f)
        {
            RadialCut(mTempPos, mTempUVs, mFillAmount, invert, 0);
        }

        meshFilter.mesh.vertices = mTempPos;
        meshFilter.mesh.uv = mTempUVs;
        meshFilter.mesh.triangles = mTri;
    }
    /// <summary>
    /// Example with fill 0.25 and corner 0: the angle is pi/8, so cos ≈ 0.924 and sin ≈ 0.383. The
    /// even-corner branch turns sin into tan ≈ 0.414 and cos into 1, and moves corners 1 and 2 to
    /// (1, 0, 0.414). That leaves the wedge (0,0,0)-(1,0,0.414)-(1,0,0), which spans 22.5 degrees.
    /// </summary>
    bool RadialCut(Vector3[] xy, Vector2[] uv, float fill, bool invert, int corner)
    {
        if (fill < 0.001f) return false;
        // Odd corners sweep the other way round, so the direction flag flips for them.
        if ((corner & 1) == 1) invert = !invert;
        if (!invert && fill > 0.999f) return true;

        // Transform the fill amount from 0-1 space to 0-0.25 space
        float val = Mathf.Clamp01(fill);
        if (invert) val = 1f - val;
        // Maps fill 0..1 onto an angle of 0..pi/2 around corner i0.
        val *= halfPI;

        // Calculate the cos and sin of the radians
        float cos = Mathf.Cos(val);
        float sin = Mathf.Sin(val);

        // Cut the specific corner on the Z axis
        RadialCut(xy, cos, sin, invert, corner);
        RadialCut(uv, cos, sin, invert, corner);
        return true;
    }

    /// <summary>
    /// Dividing by the larger of cos and sin stretches the cut direction so it ends on the quad's
    /// border. Example with fill 0.75 and corner 0: sin &gt; cos, so cos becomes ≈ 0.414 and corner
    /// 1 moves to (0.414, 0, 1), while corners 2 and 3 stay whole.
    /// </summary>
    static void RadialCut(Vector3[] xy, float cos, float sin, bool invert, int corner)
    {
        int i0 = corner;
        int i1 = NGUIMath.RepeatIndex(corner + 1, 4);
        int i2 = NGUIMath.RepeatIndex(corner + 2, 4);
        int i3 = NGUIMath.RepeatIndex(corner + 3, 4);

        if ((corner & 1) == 1)
        {
            if (sin > cos)
            {
                cos /= sin;
                sin = 1f;

                if (invert)
                {
                    xy[i1].x = Mathf.Lerp(xy[i0].x, xy[i2].x, cos);
                    xy[i2].x = xy[i1].x;
                }
            }
            else if (cos > sin)
            {
                sin /= cos;
                cos = 1f;

                if (!invert)
                {
                    xy[i2].z = Mathf.Lerp(xy[i0].z, xy[i2].z, sin);
                    xy[i3].z = xy[i2].z;
                }
            }
            else
            {
                cos = 1f;
                sin = 1f;
            }

            if (!invert) xy[i3].x = Mathf.Lerp(xy[i0].x, xy[i2].x, cos);
            else xy[i1].z = Mathf.Lerp(xy[i0].z, xy[i2].z, sin);
        }
        else
        {
            if (cos > sin)
            {
                sin /= cos;
                cos = 1f;

                if (!invert)
                {
                    xy[i1].z = Mathf.Lerp(xy[i0].z, xy[i2].z, sin);
                    xy[i2].z = xy[i1].z;
                }
            }
            else if (sin > cos)
            {
                cos /= sin;
                sin = 1f;

                if (invert)
                {
                    xy[i2].x = Mathf.Lerp(xy[i0].x, xy[i2].x, cos);
                    xy[i3].x = xy[i2].x;
                }
            }
            else
            {
                // When cos and sin compare equal, both become 1 and the cut runs straight to the
                // far corner i2.
                cos = 1f;
                sin = 1f;
            }

            if (invert) xy[i3].z = Mathf.Lerp(xy[i0].z, xy[i2].z, sin);
            else xy[i1].x = Mathf.Lerp(xy[i0].x, xy[i2].x, cos);
        }
    }

    /// <summary>
    /// Same geometry as the Vector3 overload, with UV y in place of position z. The texture is
    /// therefore cropped along with the corners rather than squashed.
    /// </summary>
    static void RadialCut(Vector2[] xy, float cos, float sin, bool invert, int corner)
    {
        int i0 = corner;
        int i1 = NGUIMath.RepeatIndex(corner + 1, 4);
        int i2 = NGUIMath.RepeatIndex(corner + 2, 4);
        int i3 = NGUIMath.RepeatIndex(corner + 3, 4);

        if ((corner & 1) == 1)
        {
            if (sin > cos)
            {
                cos /= sin;
                sin = 1f;

                if (invert)
                {
                    xy[i1].x = Mathf.Lerp(xy[i0].x, xy[i2].x, cos);
                    xy[i2].x = xy[i1].x;
                }
            }
            else if (cos > sin)
            {
                sin /= cos;
                cos = 1f;

                if (!invert)
                {
                    xy[i2].y = Mathf.Lerp(xy[i0].y, xy[i2].y, sin);
                    xy[i3].y = xy[i2].y;
                }
            }
            else
            {
                cos = 1f;
                sin = 1f;
            }

            if (!invert) xy[i3].x = Mathf.Lerp(xy[i0].x, xy[i2].x, cos);
            else xy[i1].y = Mathf.Lerp(xy[i0].y, xy[i2].y, sin);
        }
        else
        {
            if (cos > sin)
            {
                sin /= cos;
                cos = 1f;

                if (!invert)
                {
                    xy[i1].y = Mathf.Lerp(xy[i0].y, xy[i2].y, sin);
                    xy[i2].y = xy[i1].y;
                }
            }
            else if (sin > cos)
            {
                cos /= sin;
                sin = 1f;

                if (invert)
                {
                    xy[i2].x = Mathf.Lerp(xy[i0].x, xy[i2].x, cos);
                    xy[i3].x = xy[i2].x;
                }
            }
            else
            {
                cos = 1f;
                sin = 1f;
            }

            if (invert) xy[i3].y = Mathf.Lerp(xy[i0].y, xy[i2].y, sin);
            else xy[i1].x = Mathf.Lerp(xy[i0].x, xy[i2].x, cos);
        }
    }
}
