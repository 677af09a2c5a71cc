/*
 * Draws a fading ribbon behind a moving object. Its cross-sections are StripeNode objects kept in
 * a ring buffer, where curSegmentPos marks the oldest node and curSegmentCount the number in use.
 * Each frame its StripeInstance first calls OnSubmit, which ages out nodes, appends the current
 * position and reserves mesh space. After the shared arrays are sized it calls OnSubmitGeometry,
 * which writes two vertices per node plus UVs, colors and triangles.
 */
using UnityEngine;

public class Stripe : MonoBehaviour {
    #region properties
    public float startWidth = 1;
    public float endWidth = 1;
    public float liveTime = 2f;
    public float minDistance = 0.1f;
    /// <summary>
    /// Shifts the pivot across the width: 0 centres the ribbon on the transform, 0.5 puts it at one
    /// edge.
    /// </summary>
    public float pivotCenterOffset = 0f; // -0.5f <=> 0.5f

    public Vector3 alongAxis = new Vector3(1f, 0f, 0f);
    public bool  facingCamera = false;

    public bool autoFade = true;
    public int SmoothSegmentCount = 5;
    public int MaxSegment = 256;
    /// <summary>
    /// Tile grid: uvTileU columns across u and uvTileV rows across v, with uvTileTotal tiles used
    /// by the animation.
    /// </summary>
    public int uvTileU = 1;
    public int uvTileV = 1;
    public int uvTileTotal = 1;
    public int uvTileStart = -1;

    // if uvTileStart == -1 
    //  ? start uv from a random uv
    //  : start uv from the user set value
    // 
    // uv changes every uvTileAnimInterval seconds until
    //  it has reached the last uv of the loop
    //  
    // after that the uv won't change until getting into
    //  the next loop, after uvTileAnimLoopInterval seconds
    
    public float uvTileAnimInterval = 0.167f;
    public int uvTileAnimLoopTimes = -1;
    public float uvTileAnimLoopInterval = 0.5f;
    
    public bool switchUV = false;
    public bool reverseU = false;
    public bool reverseV = false;
    
    public Material material;
    public Color stripeColor = Color.white;
    #endregion
    
    private float uvAnimTime = 0f;
    private float uvAnimLoopTime = 0f;
    
    private int iStartUVIdx = -1;
    private int iCurUVIdx = 0; // this maps to idx on UV coords, usually this can be computed on the fly.
    private bool inLoopInterval = false;

    /// <summary>
    /// First vertex and index of this frame's range in the shared arrays; -1 means nothing to draw
    /// this frame.
    /// </summary>
    private int iStartVertexIdx = 0;
    private int iStartIndexIdx = 0;

    private Camera viewCamera;

    private StripeInstance stripeInst;
    private Bounds bounding;
    private float  stripeLength;
    /// <summary>
    /// Ring buffer of MaxSegment slots; a slot can keep a node after it leaves the live range, and
    /// that node is reused on a later append.
    /// </summary>
    private StripeNode[] segments;
    private int curSegmentPos;
    private int curSegmentCount;

    /// <summary>
    /// Disables itself when there is no material or no instance. The buffer is sized from
    /// MaxSegment here and every index is taken modulo MaxSegment, so MaxSegment must stay
    /// unchanged afterwards.
    /// </summary>
    void Start() {
        if (material == null) {
            enabled = false;
            return;
        }
        stripeInst = StripeMgr.Instance().GetStripeInstance(this);

        if (stripeInst == null) {
            enabled = false;
            return;
        }

        segments = new StripeNode[MaxSegment];
        stripeInst.AddStripe(this);
    }

    void OnDestroy() {
        // Walks the live range from the head, returns each node to the pool, then leaves the
        // instance.
        for (int i = 0 ; i < curSegmentCount; ++i) {
            int idx = (i + curSegmentPos) % MaxSegment;
            if (segments[idx] == null)
                continue;
            
            StripeMgr.RecycleNode(segments[idx]);
            segments[idx] = null;
        }

        if (stripeInst != null) {
            stripeInst.RemoveStripe(this);
            stripeInst = null;
        }

    }

    /// <summary>
    /// Picks the start tile once, then steps one tile per uvTileAnimInterval seconds; e.g. 4 tiles,
    /// start 2, 0.2 s elapsed at 0.167 gives step 1 and tile (2+1)%4 = 3. After the last step it
    /// holds that tile for uvTileAnimLoopInterval seconds. It then restarts at the start tile
    /// because uvAnimTime was reset.
    /// </summary>
    int CalculateUVIdx() {
        if (iStartUVIdx == -1) {
            iStartUVIdx = 0;
            if (uvTileStart == -1) {
                iStartUVIdx = Random.Range(0, uvTileTotal);
            }
            else {
                iStartUVIdx = uvTileStart;
            }

            iCurUVIdx = iStartUVIdx;
        }

        if (uvTileTotal != 1) {
            if (!inLoopInterval) {
                // A near-zero interval would give huge steps, so it goes straight to the loop's
                // last tile.
                if (uvTileAnimInterval <= 0.001f) {
                    iCurUVIdx = (iStartUVIdx + uvTileTotal - 1) % uvTileTotal;
                }
                else {
                    int iNewUVIdx = (int)(uvAnimTime / uvTileAnimInterval);
                    if (iNewUVIdx > (uvTileTotal - 1)) {
                        inLoopInterval = true;
                        uvAnimTime = 0f;
                        iNewUVIdx = uvTileTotal - 1;
                    }
                    else {
                        uvAnimTime += Time.deltaTime;
                    }

                    iCurUVIdx = (iStartUVIdx + iNewUVIdx) % uvTileTotal;
                }
            }
            else {
                uvAnimLoopTime += Time.deltaTime;
                if (uvAnimLoopTime >= uvTileAnimLoopInterval) {
                    inLoopInterval = false;
                    uvAnimLoopTime = 0f;
                }
            }
        }

        return iCurUVIdx;
    }

    /// <summary>
    /// Returns the tile's offset in xy and its size in zw, with row the tile count across u and col
    /// across v. E.g. 4 by 2 tiles and index 5 give (0.25, 0.5, 0.25, 0.5).
    /// </summary>
    void CalculateUV(int idx, int row, int col, ref Vector4 uvAnim) {
        float fColUVDelta = 1f/row;
        float fRowUVDelta = 1f/col;
        
        int columnIdx = idx % row;
        int rowIdx = idx / row;

        uvAnim.x = columnIdx * fColUVDelta;
        uvAnim.y = rowIdx * fRowUVDelta;
        uvAnim.z = fColUVDelta;
        uvAnim.w = fRowUVDelta;
    }

    /// <summary>
    /// While enabled, a deactivated stripe stays alive as long as it has two or more nodes, so its
    /// remaining trail keeps aging and drawing until it drops below two.
    /// </summary>
    public bool isAlive() {
        if (!this.gameObject.activeInHierarchy && curSegmentCount < 2) {
            return false;
        }

        return this.enabled;
    }

    /// <summary>
    /// Ages and drops nodes, appends the current cross-section and reserves this frame's mesh
    /// range, which CheckMesh and OnSubmitGeometry then rely on.
    /// </summary>
    public void OnSubmit(StripeInstance stripeInst) {
        if (facingCamera) {
            viewCamera = Camera.current;
            if (viewCamera == null) {
                viewCamera = Camera.main;
            }
        }

        bounding.SetMinMax(Vector3.zero, Vector3.zero);
        stripeLength = 0f;

        // First Phase:
        // remove dead segments
        StripeNode lastNode = null;
        // Head and count change in temporaries so the loop keeps walking the original range.
        int tempCurSegmentPos = curSegmentPos;
        int tempCurSegmentCount = curSegmentCount;
        for (int i  = 0; i < curSegmentCount; i++) {
		    int idx = (i + curSegmentPos) % MaxSegment;
            if (segments[idx] == null) {
                ++tempCurSegmentPos;
                --tempCurSegmentCount;
                continue;
            }

            // Every node loses the same deltaTime, and new nodes start no lower than the node
            // before them while liveTime is unchanged. Expired nodes therefore gather at the head,
            // which is why each removal advances it.
            segments[idx].liveTime -= Time.deltaTime;		
            if (segments[idx].liveTime <= 0f) {
                StripeMgr.RecycleNode(segments[idx]);
                segments[idx] = null;
                ++tempCurSegmentPos;
                --tempCurSegmentCount;
                continue;
            }

            if (lastNode == null) {
                lastNode = segments[idx];
                continue;
            }

            // Distance between neighbours is the mean of the start-edge and end-edge distances.
            stripeLength += (Vector3.Distance(lastNode.startPos, segments[idx].startPos) + Vector3.Distance(lastNode.endPos, segments[idx].endPos))*0.5f;
            lastNode = segments[idx];
        }

        curSegmentPos = tempCurSegmentPos % MaxSegment;
        curSegmentCount = tempCurSegmentCount;
        
        // Second Phase  
        // append new segment
        Vector3 newStartPos = transform.position;
        Vector3 newEndPos = transform.position;
        
        // In facing-camera mode both edges stay on the pivot and width is added in
        // OnSubmitGeometry. Otherwise the edges sit along alongAxis in local space; e.g. width 1
        // and offset 0 give +0.5 and -0.5.
        if(!facingCamera)
        {
            Vector3 newStartOffset = this.alongAxis * startWidth * (pivotCenterOffset + 0.5f);
            Vector3 newEndOffset = this.alongAxis * startWidth * (pivotCenterOffset - 0.5f);
            newStartPos = transform.TransformPoint (newStartOffset);
            newEndPos = transform.TransformPoint (newEndOffset);
        }

        int curSegmentEndIdx = (curSegmentPos + curSegmentCount) % MaxSegment;
        
        // The first node is always added; the second only once the pivot has moved minDistance,
        // measured as the mean edge distance.
        if (curSegmentCount < 2) {
            bool bInsertNewNode = curSegmentCount == 0; 
            if (curSegmentCount == 1) {
                int lastSegmentIdx = (curSegmentPos + curSegmentCount - 1) % MaxSegment;
                lastNode = segments[lastSegmentIdx];
                
                float distSum = (Vector3.Distance(lastNode.startPos, newStartPos) + Vector3.Distance(lastNode.endPos, newEndPos))*0.5f;
                bInsertNewNode = distSum >= minDistance;
            }
            
            if (bInsertNewNode) {
                // A slot may still hold an old node, which is reused rather than taken from the
                // pool.
                if (segments[curSegmentEndIdx] == null) {
                    segments[curSegmentEndIdx] = StripeMgr.GetFreeNode();
                }

                segments[curSegmentEndIdx].startPos = newStartPos;
                segments[curSegmentEndIdx].endPos = newEndPos;
                segments[curSegmentEndIdx].liveTime = liveTime;
                
                curSegmentCount++;
            }
        }
        else {
            int lastSegmentIdx = (curSegmentPos + curSegmentCount - 1) % MaxSegment;
            lastNode = segments[lastSegmentIdx];
            
            float distStart = Vector3.Distance(lastNode.startPos, newStartPos);
            float distEndSum = Vector3.Distance(lastNode.endPos, newEndPos);
            float distSum = (distStart + distEndSum) * 0.5f;
            
            if (distSum >= minDistance) {
                float   divCount  = 0f;
                // Adds one node per minDistance moved, capped by the free slots. In a full buffer
                // this gives 0, which becomes 1, so the new node lands on the head slot and the
                // overflow check below drops the oldest.
                int   newSegment = Mathf.Min((int)(distSum/minDistance), MaxSegment - curSegmentCount);
                if (SmoothSegmentCount == 0 || newSegment < 1) {
                    newSegment = 1;
                }
                
                if (newSegment > 1) {
                    if (newSegment > SmoothSegmentCount) {
                        newSegment = SmoothSegmentCount;
                    }
                    
                    int beforeLastSegmentIdx = (curSegmentPos + curSegmentCount - 2) % MaxSegment;
                    StripeNode beforeLastNode = segments[beforeLastSegmentIdx];
                    
                    Vector3 oldMoveDir = (lastNode.startPos - beforeLastNode.startPos)+(lastNode.endPos - beforeLastNode.endPos);
                    Vector3 newMoveDir = (newStartPos - lastNode.startPos) + (newEndPos - lastNode.endPos);
                    float cosAngle = Vector3.Dot(oldMoveDir.normalized, newMoveDir.normalized);
                    // Smooths only a moderate turn: cosAngle between 0 and 0.98 is roughly 11.5 to
                    // 90 degrees; straighter or sharper moves add just the new node.
                    if (cosAngle > 0 && cosAngle < 0.98f) {
                        float   divLength  = 1/(float)newSegment;
                        float   deltaLiveTime = (liveTime - lastNode.liveTime) * divLength;
                        
                        // Control point of a quadratic Bezier from the last node to the new one,
                        // continuing the old travel direction and scaled per edge by that edge's
                        // distance.
                        Vector3 temp1Pos = oldMoveDir.normalized*0.5f/cosAngle;
                        Vector3 temp1StartPos = lastNode.startPos + temp1Pos*distStart;
                        Vector3 temp1EndPos = lastNode.endPos + temp1Pos*distEndSum;
                        
                        // Writes newSegment-1 intermediate nodes at t = (j+1)/newSegment with
                        // weights (1-t)^2, 2t(1-t) and t^2; e.g. t = 1/3 gives 4/9, 4/9, 1/9.
                        // Their live times rise linearly to liveTime.
                        for (int j = 0; j < newSegment - 1; j++) {
                            divCount = divLength * (j + 1);
                            
                            float   divCount_1  = 1 - divCount;
                            float   div1 = divCount_1 * divCount_1;
                            float   div2 = divCount * divCount;
                            float   div12 = divCount  * divCount_1 * 2;
                            
                            if (segments[curSegmentEndIdx] == null) {
                                segments[curSegmentEndIdx] = StripeMgr.GetFreeNode();
                            }
                            
                            segments[curSegmentEndIdx].startPos = lastNode.startPos * div1 + temp1StartPos * div12 + newStartPos * div2;
                            segments[curSegmentEndIdx].endPos = lastNode.endPos * div1 + temp1EndPos*div12 + newEndPos*div2;
                            segments[curSegmentEndIdx].liveTime = lastNode.liveTime + deltaLiveTime * (j + 1);
                            
                            curSegmentEndIdx++;
                            curSegmentEndIdx %= MaxSegment;
                        }
                    }
                    else {
                        newSegment = 1;
                    }
                }
                
                if (segments[curSegmentEndIdx] == null) {
                    segments[curSegmentEndIdx] = StripeMgr.GetFreeNode();
                }
                segments[curSegmentEndIdx].startPos = newStartPos;
                segments[curSegmentEndIdx].endPos = newEndPos;
                segments[curSegmentEndIdx].liveTime = liveTime;
                    
                curSegmentCount += newSegment;
                
                // Reached only from a full buffer: the head moves past the overwritten oldest
                // node.
                if (curSegmentCount > MaxSegment) {
                    curSegmentPos = curSegmentPos + (curSegmentCount - MaxSegment);
                    curSegmentPos = curSegmentPos % MaxSegment;
                    curSegmentCount = MaxSegment;
                }

                // Adds the straight distance, not the curve length through the intermediate nodes.
                stripeLength += distSum;
            }
        }
        
        
        //Third Phase
        if (curSegmentCount >= 2) {
            int oldSegmentCount = curSegmentCount;

            // Request may lower curSegmentCount to fit the vertex limit; the head then advances
            // past the dropped nodes so the newest ones are drawn.
            stripeInst.Request(ref iStartVertexIdx, ref iStartIndexIdx, ref curSegmentCount);
        
            curSegmentPos = (curSegmentPos + (oldSegmentCount - curSegmentCount)) % MaxSegment;
        }
        else {
            iStartVertexIdx = -1;
            iStartIndexIdx = -1;
        }
    }


    /// <summary>
    /// Writes two vertices per node, oldest first, then two triangles per neighbouring pair. It
    /// runs after CheckMesh, so the shared arrays already fit the reserved range.
    /// </summary>
    public void OnSubmitGeometry(StripeInstance stripeInst) {
        if (iStartVertexIdx < 0 || !this.enabled)
            return;

        Vector4 uvAnim = Vector4.zero;
        CalculateUV(CalculateUVIdx(), uvTileU, uvTileV, ref uvAnim);

        StripeNode lastNode = null;
        float dist = 0f;
        float widthDelta = startWidth - endWidth;
        
        // A range is only reserved with at least two nodes, so both exist; facing-camera mode
        // recomputes this direction per node.
        Vector3 pivotDir = (segments[(curSegmentPos+1)%MaxSegment].startPos - segments[curSegmentPos%MaxSegment].startPos);
        pivotDir.Normalize();
        for (int i  = 0; i < curSegmentCount; i++) {
		    int idx = (i+curSegmentPos) % MaxSegment;
            StripeNode node = segments[idx];
            
            if (lastNode == null) {
                lastNode = node;
            }
            else {
                if (facingCamera) {
                    pivotDir = (node.startPos - lastNode.startPos);
                    pivotDir.Normalize();
                }
                dist += (Vector3.Distance(lastNode.startPos, node.startPos) + Vector3.Distance(lastNode.endPos, node.endPos))*0.5f;

                lastNode = node;
            }
            
            // Fraction of the trail length from the oldest node (0) towards the newest (near 1);
            // it drives taper, fade and the texture coordinate along the trail.
            float   percent = dist/stripeLength;
            float   percent_1 = 1-percent;
            Vector3 startPos = node.startPos;
            Vector3 endPos = node.endPos;
            if (facingCamera && viewCamera != null) {
                Vector3 v = (viewCamera.transform.position - node.startPos);
                v.Normalize();
                
                Vector3 widthDir = Vector3.Cross(v, pivotDir);
                widthDir.Normalize();
                
                if (i > 0) {
                    int lastIdx = iStartVertexIdx + (i-1)*2;
                    Vector3 lastFacingNormal =  stripeInst.vertices[lastIdx] - stripeInst.vertices[lastIdx+1];
                    // Flips the width direction when it opposes the previous pair's, so the ribbon
                    // does not twist between nodes.
                    if (Vector3.Dot(lastFacingNormal, widthDir) < 0) {
                        widthDir = -widthDir;
                    }
                }

                startPos = node.startPos + startWidth*widthDir*0.5f;
                endPos = node.endPos - startWidth*widthDir*0.5f;
            }
            
            if (startWidth != endWidth) {
                Vector3 widthSpace = startPos - endPos;
                widthSpace.Normalize();
                // Width goes from endWidth at the oldest node to startWidth at the newest; e.g. 1
                // and 0.2 at percent 0.5 give 0.6, so each edge sits 0.3 from the centre.
                widthSpace = widthSpace*(widthDelta*percent + endWidth)*0.5f;
                
                Vector3 centerPos = (startPos + endPos)*0.5f;
                startPos = centerPos + widthSpace;
                endPos = centerPos - widthSpace;
            }
            
            if (facingCamera && i > 0) { //detect trangle flip
                int lastIdx = iStartVertexIdx + (i-1)*2;
                
                Vector3 v0 = (startPos - stripeInst.vertices[lastIdx]);
                Vector3 v1 = (endPos - stripeInst.vertices[lastIdx+1]);
                
                // An edge that would step backwards along the travel direction is pinned to the
                // previous vertex, so neighbouring quads do not fold over.
                if (Vector3.Dot(v0, pivotDir) < 0) {
                    startPos = stripeInst.vertices[lastIdx];
                }
                
                if (Vector3.Dot(v1, pivotDir) < 0) {
                    endPos = stripeInst.vertices[lastIdx+1];
                }
            }
            
            int iCurVertexIdx = iStartVertexIdx + i*2;
            stripeInst.vertices[iCurVertexIdx] = startPos;
            stripeInst.vertices[iCurVertexIdx+1] = endPos;
            
            // With switchUV the trail runs along v inside the tile and the width across u;
            // otherwise the trail runs along u. reverseU and reverseV mirror the matching axis.
            if (switchUV) {
                if (reverseV) {
                    percent_1 = 1 - percent_1;
                }
                percent_1 = percent_1 * uvAnim.w + uvAnim.y;
                
                float   uvU = uvAnim.x;
                float   uvS = uvAnim.x + uvAnim.z;
                if (reverseU) {
                    uvU = uvS;
                    uvS = uvAnim.x;
                }
                
                stripeInst.uvs[iCurVertexIdx].Set(uvU, (float)percent_1);
                stripeInst.uvs[iCurVertexIdx+1].Set(uvS, (float)percent_1);
            }
            else {
                if (reverseU) {
                    percent_1 = 1 - percent_1;
                }           
                percent_1 = percent_1 * uvAnim.z + uvAnim.x;
                
                float   uvV = uvAnim.y;
                float   uvT = uvAnim.y + uvAnim.w;
                
                if (reverseV) {
                    uvV = uvT;
                    uvT = uvAnim.y;
                }
                
                stripeInst.uvs[iCurVertexIdx].Set(percent_1, (float)uvV);
                stripeInst.uvs[iCurVertexIdx+1].Set(percent_1, (float)uvT);
            }
            
            stripeInst.colors[iCurVertexIdx] = stripeColor;
            // With autoFade the alpha goes from 0 at the oldest node to nearly full at the newest.
            stripeInst.colors[iCurVertexIdx].a *= (autoFade ? percent : 1 );
            stripeInst.colors[iCurVertexIdx+1] = stripeInst.colors[iCurVertexIdx];
        }
        
        // Each pair of nodes gives vertices a..a+3 and triangles (a, a+2, a+1) and (a+1, a+2,
        // a+3); 6 indices per pair match the (2n-2)*3 that Request reserved.
        for (int i = 0; i < curSegmentCount - 1; i++) {
            int iCurVertexIdx = iStartVertexIdx + i*2;
            int iCurIndexIdx = iStartIndexIdx + i*6;
            stripeInst.indices[iCurIndexIdx] = iCurVertexIdx;
            stripeInst.indices[iCurIndexIdx+1] = iCurVertexIdx+2;
            stripeInst.indices[iCurIndexIdx+2] = iCurVertexIdx+1;
            
            stripeInst.indices[iCurIndexIdx+3] = iCurVertexIdx+1;
            stripeInst.indices[iCurIndexIdx+4] = iCurVertexIdx+2;
            stripeInst.indices[iCurIndexIdx+5] = iCurVertexIdx+3;
        }
    }
}
