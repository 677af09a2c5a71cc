/*
 * Holds an item icon, a description label, show and hide animation names and a sprite animation,
 * and registers its class name on Awake.
 */
using UnityEngine;

public class XDataBattleItem : MonoBehaviour
{
    /// <summary>
    /// 数据动态刷新
    /// </summary>
    public UISprite itemIcon;
    public UILabel lbItemDescrip;
    public string ShowAnimationStr;
    public string HideAnimationStr;
    public UISpriteAnimation spriteAnimaion;
    /// <summary>
    /// Inspector values replace these defaults of 0.15 and 5.
    /// </summary>
    public float ShakeRate = 0.15f;
    public float ShakeTime = 5f;
    private void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
	// Use this for initialization
	void Start () {
	
	}
}
