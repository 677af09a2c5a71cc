/*
 * Used-hero row with head texture, name, use count, win rate and selection background; Awake binds
 * it, Start does nothing.
 */
using UnityEngine;
using selneRo;

public class XDataUsedHeroItem : MonoBehaviour { 

    /*基础信息*/
    public UITexture HeroHead;
    public UILabel HeroName;
    public UILabel UsedTimes;
    public UILabel WinRate;

    /*选中背景图标*/
    public GameObject Bg1;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
    }
	// Use this for initialization
	void Start () {
	
	}
}
