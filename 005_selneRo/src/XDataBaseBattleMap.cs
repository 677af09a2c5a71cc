/*
 * Holds map size, rotation and role-root settings for a battle map.
 */
using UnityEngine;
public class XDataBaseBattleMap : MonoBehaviour {
    public int mapRealSize;
    public int mapMiniSize;
    public float mapRotateAngle;
    public GameObject roleRoot;
    /// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {
        // GetType() yields the runtime type, so subclasses register under their own class name.
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
