/*
 * Holds map length, scene length and camera angle settings, which default to 150, 100 and 25, and
 * registers its class name on Awake.
 */
using UnityEngine;

public class XDataMiniMapController : MonoBehaviour {

    public int MapLenth = 150;
    public int SceneLenth = 100;
    public int CameraAngle = 25;
    /// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
    void Start () {
    }
}
