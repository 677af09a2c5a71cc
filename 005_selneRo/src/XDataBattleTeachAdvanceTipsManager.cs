/*
 * Keeps Inspector references to five animation objects, a guide tip, an arrow and a skip button.
 * On Awake it binds its GameObject to CodeUpdateManager under its type name.
 */
using UnityEngine;

public class XDataBattleTeachAdvanceTipsManager : MonoBehaviour 
{
	public GameObject objMoveUpAnima;
	public GameObject objMoveDownAnima;
	public GameObject objMoveSkill2Anima;
	public GameObject objCancelSkill2Anima;
	public GameObject objMoveSkill3Anima;

	public GameObject objTipsGuide;

	public GameObject objArrow;
	public GameObject objSkipButton;
	
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
	} 	
}
