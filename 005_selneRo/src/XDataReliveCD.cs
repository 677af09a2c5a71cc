/*
 * Holds CD-time and millisecond labels plus a relive CD sprite, and registers its class name on
 * Awake.
 */
using UnityEngine;

public class XDataReliveCD : MonoBehaviour
{
    public UILabel Label_CDTime;
    public UILabel Label_Millisecond;
    public UISprite ReliveCD;

    /// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
