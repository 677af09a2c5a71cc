/*
 * Batches the Stripe trails that share a material name into one mesh on a child of the script
 * root. Each LateUpdate runs in a fixed order. First every live stripe reserves a vertex and index
 * range through Request, then CheckMesh reallocates the arrays if the totals grew. The stripes
 * then write their geometry into their ranges, and Apply uploads the mesh and resets the cursors
 * for the next frame.
 */
using UnityEngine;
using System.Collections.Generic;

public class StripeInstance {
    private Mesh _mesh;
    private MeshFilter _meshFilter;
    private MeshRenderer _meshRender;

    private int _verticeCount;
    private int _indiceCount;
    private int _curVertexIdx;
    private int _curIndexIdx;
    private bool _vertexCountChanged = false;
    private bool _indexCountChanged = false;
    
    public Vector3[] vertices;
    public int[] indices;
    public Vector2[] uvs;
    public Color[] colors;

    private List<Stripe> stripes;

    private GameObject stripeGO;
    private int iStripeInstanceID;
    public static int MaxVertexSupported = 65536;
    private static int VertexIncSize = 64;
    private static int stripeInstanceCount = 0;
    /// <summary>
    /// Sum of MaxSegment*2 over the registered stripes, used by Check to limit how many stripes
    /// join this instance.
    /// </summary>
    public int MaxVertexCount = 0;
    public int matHashCode = 0;
    public StripeInstance(Material mat) {
        _mesh = new Mesh();

        iStripeInstanceID = stripeInstanceCount;
        stripeInstanceCount++;

        stripeGO = ScriptRootGO.GetChild("_StripeInstance_" + iStripeInstanceID);

        _meshFilter = stripeGO.AddComponent<MeshFilter>();
        _meshRender = stripeGO.AddComponent<MeshRenderer>();

        _meshRender.material = mat;
        _meshRender.enabled = false;

        stripes = new List<Stripe>();

        matHashCode = mat.name.GetHashCode();

        _vertexCountChanged = true;
        _indexCountChanged = true;

        _verticeCount = 512;
        // Starting capacity is 512 vertices and (512-2)*3 = 1530 indices; the arrays are only
        // allocated in the first CheckMesh.
        _indiceCount = (_verticeCount-2)*3;
    }

    public void AddStripe(Stripe stripe) {
        foreach (Stripe s in stripes) {
            if (stripe == s)
                return;
        }
        stripes.Add(stripe);

        MaxVertexCount += stripe.MaxSegment*2;
    }

    public void RemoveStripe(Stripe stripe) {
        foreach (Stripe s in stripes) {
            if (stripe == s) {
                MaxVertexCount -= stripe.MaxSegment*2;
                stripes.Remove(stripe);
                break;
            }
        }
    }

    public void LateUpdate() {
        foreach (Stripe stripe in stripes) {
            if (stripe.isAlive()) {
                stripe.OnSubmit(this);
            }
        }

        CheckMesh();

        foreach (Stripe stripe in stripes) {
            if (stripe.isAlive()) {
                stripe.OnSubmitGeometry(this);
            }
        }
        
        Apply();
    }

    public void Request(ref int vertexIdx, ref int indexIdx, ref int segmentCount) {
        if (segmentCount <= 1)
            return;

        int needVertexCount = segmentCount*2;
        if (_curVertexIdx + needVertexCount > _verticeCount) {
            // Grows in steps of VertexIncSize; e.g. with 500 of 512 used and 20 needed, the need
            // becomes (20/64+1)*64 = 64 and capacity 564, and all 64 are reserved for this stripe.
            needVertexCount = (needVertexCount/VertexIncSize+1)*VertexIncSize;
            _verticeCount = _curVertexIdx + needVertexCount;
            if (_verticeCount >= MaxVertexSupported) {
                _verticeCount = MaxVertexSupported;
                needVertexCount = _verticeCount - _curVertexIdx;
                // At the cap the caller's segment count is cut to what fits, and Stripe then drops
                // its oldest nodes to match.
                segmentCount = needVertexCount/2;
            }

            _vertexCountChanged = true;
        }

        int needIndexCount = (needVertexCount - 2)*3;
        if (_curIndexIdx + needIndexCount > _indiceCount) {
            _indiceCount = _curIndexIdx + needIndexCount;
            _indexCountChanged = true;
        }

        vertexIdx = _curVertexIdx;
        indexIdx = _curIndexIdx;

        _curVertexIdx += needVertexCount;
        _curIndexIdx += needIndexCount;
    }

    private void CheckMesh() {
        if (_vertexCountChanged && _verticeCount >= 3) {
            // Fresh arrays start zeroed, so earlier frames' contents are not kept; every live
            // stripe rewrites its range after this.
            vertices = new Vector3[_verticeCount];
            uvs = new Vector2[_verticeCount];
            colors = new Color[_verticeCount];
        }

        if (_indexCountChanged && _indiceCount >= 3) {
            indices = new int[_indiceCount];
        }
    }

    public bool Check(int maxSeg) {
        if (MaxVertexCount + maxSeg*2 <= MaxVertexSupported) {
            return true;
        }

        return false;
    }

    public void Apply() {
        _meshRender.enabled = _curVertexIdx > 0;
        if (!_meshRender.enabled) {
            _curVertexIdx = 0;
            _curIndexIdx = 0;
            return ;
        }

        // Unused indices are zeroed so leftover triangles collapse onto vertex 0 instead of
        // drawing stale geometry.
        for (int i = _curIndexIdx; i < _indiceCount; ++i) {
            indices[i] = 0;
        }

        _curVertexIdx = 0;
        _curIndexIdx = 0;

        if (_vertexCountChanged) {
            // Drops the old triangle list before vertex arrays of a new length are assigned.
            _mesh.Clear();
        }

        _vertexCountChanged = false;
        _indexCountChanged = false;
        
        _mesh.vertices = vertices;
        _mesh.triangles = indices;
        _mesh.uv = uvs;
        _mesh.colors = colors;
        _mesh.RecalculateBounds();
        _meshFilter.mesh = _mesh;
    }
}
