/*
 * Holds one teammate entry's HP and MP sprites, hero icon, CD label and background, large-skill
 * effect, icon objects and mic-status sprite, and registers on Awake.
 */
using UnityEngine;

public class XDataBattleMate : MonoBehaviour {
    public UISprite HPSprite;
    public UISprite MpSprite;
    public UISprite heroIcon;
    public UILabel CDTime;
    public GameObject objCDBg;
    public GameObject largeSkill;//大招CD背景特效
    public GameObject[] objIcon;
    public UISprite micStatusIcon;
    /// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
