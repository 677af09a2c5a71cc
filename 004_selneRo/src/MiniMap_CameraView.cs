/*
 * Camera view marker: Awake takes the enabled flag from its data component and destroys it, and
 * SetPosition passes the position to the base SetLocalPosition for this transform.
 */
using UnityEngine;

public class MiniMap_CameraView : BaseMiniMapObject
{
    #region Mono

    protected override void Awake()
    {
        base.Awake();
        XDataMiniMap_CameraView data = GetComponent<XDataMiniMap_CameraView>();
        if (data != null)
        {
            this.enabled = data.enabled;
            Destroy(data);
        }
    }

    #endregion

    #region 成员方法

    public void SetPosition(Vector3 pos)
    {
	    SetLocalPosition(this.transform, pos);
    }

    #endregion 成员方法
}
