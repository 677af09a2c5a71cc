/*
 * Holds an enemy hero's icon texture, CD sprite and CD label, and registers its class name on
 * Awake.
 */
using UnityEngine;

public class XDataEnemyHeroDeath : MonoBehaviour {
    public UITexture heroIcon;
    public UISprite CDSprite;
    public UILabel CDTime;
    /// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
