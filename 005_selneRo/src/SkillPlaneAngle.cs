/*
 * Lays out one copy of a child named "plane" for each angle under the first child, turns each copy
 * to its angle around the y axis, and stretches it by offset. Awake finds the template. InitData
 * works only once: it reuses existing children before cloning the template, and gives the template
 * itself the first angle.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkillPlaneAngle : MonoBehaviour 
{
    private GameObject skillPlaneChild = null;

    private Transform RootTrans = null;
    bool isInit = false;
    void Awake()
    {
        Transform child = null;
        // The root is this object's first child, and the template is looked up by name directly
        // under it.
        RootTrans = transform.GetChild(0);
        if (RootTrans)
        {
            child = RootTrans.FindChild("plane");
        }
        if (child)
        {
            skillPlaneChild = child.gameObject;
        }
        isInit = false;
    }
    public void InitData(List<int> angle,float offset)
    {
        
        // A missing template or root, or a second call, leaves the layout untouched.
        if ((null == skillPlaneChild) ||(null == RootTrans) || (isInit))
        {
            return;
        }
        // This turns offset into the root's local units. An offset of 4 with a root x scale of 2
        // becomes 2.
        offset = offset / RootTrans.localScale.x;

        // angle[0] goes to the template after the loop. Each later angle i uses child i of the
        // root, or a new clone when the root has fewer than i + 1 children. The angle list must
        // hold at least one entry.
        for (int i = 1; i < angle.Count; i++)
        {
            GameObject go = null;
            if (RootTrans.childCount < i+1)
            {
                go = Instantiate(skillPlaneChild) as GameObject;
            }
            else
            {
                go = RootTrans.GetChild(i).gameObject;
            }
            // Each copy is moved to the root's origin at unit scale. Only its y rotation is
            // replaced; the x and z angles are kept.
            go.transform.parent = RootTrans;
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.transform.localRotation = Quaternion.Euler(new Vector3(go.transform.localEulerAngles.x, angle[i], go.transform.localEulerAngles.z));
            // offset - 1 is passed because OffsetSkillPanel adds 1 back for the stretch. An offset
            // of 2 passes 1, which gives a y scale of 2.
            OffsetSkillPanel(go,offset-1);
        }
        
        skillPlaneChild.transform.localRotation = Quaternion.Euler(new Vector3(skillPlaneChild.transform.localEulerAngles.x, angle[0], skillPlaneChild.transform.localEulerAngles.z));
        OffsetSkillPanel(skillPlaneChild,offset-1);
        isInit = true;
    }
    private void OffsetSkillPanel(GameObject go,float offset)
    {
        // This needs at least two children. Child 0 moves along y by child 1's y position times
        // the value passed, and its x and z are set to 0. For example, with child 1 at y 0.5 and a
        // value of 1, child 0 drops by 0.5.
        go.transform.GetChild(0).localPosition = new Vector3(0,go.transform.GetChild(0).localPosition.y-go.transform.GetChild(1).localPosition.y*offset,0);
        go.transform.GetChild(1).localScale = new Vector3(1,offset+1,1);
    }
}
