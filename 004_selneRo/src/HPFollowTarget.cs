/*
 * Keeps a UI object placed over a world target: the target is projected through the game camera
 * into viewport space, then out through the UI camera and into the parent's local space. Children
 * are shown and hidden as a group, except those named in objDisableName. With disableIfInvisible
 * off, the object always tracks and stays shown; with it on, children are shown only while the
 * target is in front of the camera and inside the viewport. Subclasses hook OnUpdate, which
 * receives that visibility each frame. Awake copies settings from XData but not target.
 */
using UnityEngine;

/// <summary>
/// This script allows one object to follow another one.
/// </summary>
public class HPFollowTarget : MonoBehaviour
{
    public Transform target;
    public Camera gameCamera;
    public Camera uiCamera;
    public bool disableIfInvisible = false;

    Transform mTrans;
    bool mIsVisible = false;
    /// <summary>
    /// Children with these names are skipped by SetVisible and keep whatever active state they
    /// have.
    /// </summary>
    string[] objDisableName = new string[]{ "CountryRoot" };

    void Awake()
    {
        var xData = GetComponent<XDataHPFollowTarget>();
        if (xData != null)
        {
            enabled = xData.enabled;
            gameCamera = xData.gameCamera;
            uiCamera = xData.uiCamera;
            disableIfInvisible = xData.disableIfInvisible;
        }

        mTrans = transform;
    }

    void Start()
    {
        if (target != null)
        {
            if (gameCamera == null)
            {
                // Missing cameras are filled from the camera that renders each object's layer.
                gameCamera = NGUITools.FindCameraForLayer(target.gameObject.layer);
            }
            if (uiCamera == null)
            {
                uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);

            }
            // Starts hidden; the first Update shows the children again when the target qualifies.
            SetVisible(false);
        }
        else
        {
            Debug.LogError("Expected to have 'target' set to a valid transform", this);
            // Disabling the component stops Update, so a missing target leaves the object frozen.
            enabled = false;
        }
    }

    void SetVisible(bool val)
    {
        mIsVisible = val;
        for (int i = 0, imax = mTrans.childCount; i < imax; ++i)
        {
            if (!ObjNeedSetActive(mTrans.GetChild(i).name))
            {
                continue;
            }
            NGUITools.SetActive(mTrans.GetChild(i).gameObject, val);
        }
    }

    bool ObjNeedSetActive(string name)
    {
        for (int i = 0; i < objDisableName.Length; i++)
        {
            if (objDisableName[i] == name)
            {
                return false;
            }
        }
        return true;
    }

    void Update()
    {

        // Only target and gameCamera are checked; Update still uses uiCamera.
        if (target == null || gameCamera == null)
        {
            return;
        }

        Vector3 pos = gameCamera.WorldToViewportPoint(target.position);

        // With disableIfInvisible off, the bar follows the target every frame and stays shown,
        // even when the target is off screen.
        if (!disableIfInvisible)
        {
            Vector3 localPos = uiCamera.ViewportToWorldPoint(pos);
            Matrix4x4 m = mTrans.parent != null ? mTrans.parent.worldToLocalMatrix : Matrix4x4.identity;
            // MultiplyPoint3x4 applies the parent's translation as well as its rotation and scale.
            localPos = m.MultiplyPoint3x4(localPos);
            // Depth is dropped so the widget stays in its parent's z = 0 plane.
            localPos.z = 0f;

            Vector3 offset = mTrans.localPosition - localPos;
            // Moves under 0.1 units (0.01 squared) are not written, which keeps the transform from
            // being rewritten every frame.
            if (offset.sqrMagnitude > 0.01f)
            {
                mTrans.localPosition = localPos;
            }

            // mIsVisible is false after Start, so the first frame here shows the children once.
            if (!mIsVisible)
            {
                mIsVisible = true;
                SetVisible(true);
            }

            OnUpdate(true);
        }
        else
        {
            // For a perspective camera, z <= 0 means the target is behind it. The bounds are
            // exclusive, so a target exactly on an edge (x = 0 or 1) counts as hidden; pos (0.5,
            // 1.2, 10) is hidden because y is above 1.
            bool isVisible = (gameCamera.isOrthoGraphic || pos.z > 0f) && (pos.x > 0f && pos.x < 1f && pos.y > 0f && pos.y < 1f);

            if (mIsVisible != isVisible)
            {
                SetVisible(isVisible);
            }

            if (isVisible)
            {
                Vector3 localPos = uiCamera.ViewportToWorldPoint(pos);
                localPos = (mTrans.parent != null ? mTrans.parent.worldToLocalMatrix : Matrix4x4.identity).MultiplyPoint3x4(localPos);
                localPos.z = 0f;

                if ((mTrans.localPosition - localPos).sqrMagnitude > 0.01f)
                {
                    mTrans.localPosition = localPos;
                }
            }
            OnUpdate(isVisible);
        }
    }

    /// <summary>
    /// Override hook, called at the end of every Update that passes the null check.
    /// </summary>
    protected virtual void OnUpdate(bool isVisible)
    {

    }
}
