/*
 * Holds HP and MP sprites, a CD label with its background object and a hero icon texture, and
 * registers its class name on Awake.
 */
using UnityEngine;

public class XDataHeroData : MonoBehaviour
{

    public UISprite HPSprite;
    public UISprite MpSprite;

    public UILabel CDTime;//CD时间;
    public GameObject objCDBg;
    public UITexture heroIcon;
    /// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
