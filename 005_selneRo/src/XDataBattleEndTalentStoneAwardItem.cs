/*
 * Holds a talent-stone award slot's icon, light, count labels and has/no objects, and binds its
 * type name and GameObject on Awake.
 */
using UnityEngine;

public class XDataBattleEndTalentStoneAwardItem : MonoBehaviour {
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);   
    }
    public UITexture Icon;
    public GameObject Light;
    public UILabel Num;
    public UILabel DoubleNum;
    public GameObject hasObj;
    public GameObject noObj;
	
}
