/*
 * Keeps three GameObject references and binds itself to CodeUpdateManager under its type name on
 * Awake.
 */
using UnityEngine;

public class XDataBattleTeachNormalTipsManager : MonoBehaviour 
{
	public GameObject objBuyEquipTips;

	public GameObject objTeachGuide;
	public GameObject objSkipButton;
	
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
	} 	
}
