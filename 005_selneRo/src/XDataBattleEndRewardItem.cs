/*
 * Holds a reward slot's icon, light, count labels and double-reward objects, and binds its type
 * name and GameObject on Awake.
 */
using UnityEngine;

public class XDataBattleEndRewardItem : MonoBehaviour {
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);   
    }
    public UITexture Icon;
    public GameObject Light; 
    public UILabel Num;
    public UILabel DoubleNum;
    public GameObject DoubleZeroObject;
    public GameObject DoubleNumObject;
	
}
