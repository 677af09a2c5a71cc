/*
 * Holds frame and icon sprites for an equipment item, registering its class name on Awake.
 */
using UnityEngine;

public class XDataBattleEquipItem : MonoBehaviour {
    public UISprite frame;
    public UISprite equipIcon;
    /// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
