/*
 * Binds under the class name XDataPcBattleKillItem and holds the helper, killer and dead sprites
 * plus two team objects.
 */
using UnityEngine;
using System.Collections.Generic;

public class XDataPcBattleKillItem : MonoBehaviour{
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);   
    }
	public List<UISprite> helpHero;
	public UISprite killHero;
	public UISprite deadItem;

	public GameObject team1;
	public GameObject team2;
	
}
