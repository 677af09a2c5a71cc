/*
 * Holds a dragon icon, its clone sprite and a CD time label, and binds its type name on Awake.
 */
using UnityEngine;

public class XDataPcbattleDragonItem : MonoBehaviour
{
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);   
    }
	public UISprite dragonIconSprite;
	public UISprite dragonIconSpriteClone;
	public UILabel dragonCDTimeLable;
	
}
