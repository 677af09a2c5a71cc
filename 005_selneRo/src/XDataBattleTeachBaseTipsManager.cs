/*
 * Keeps Inspector references to tip objects, a joystick, a backdrop, a MediaPlayerCtrl and a skip
 * button. It binds its GameObject to CodeUpdateManager by type name on Awake.
 */
using UnityEngine;

public class XDataBattleTeachBaseTipsManager : MonoBehaviour 
{
	public GameObject objBattleShopTips;
	public GameObject objShowBattleShopTips;
	public GameObject objBuyEquipTips;
	public GameObject objJoystick;
	public GameObject objBuySecondEquipTips;
	public GameObject objGestruePanel;

	public GameObject objBlackBg;
	public MediaPlayerCtrl mediaCtrl;

	/// <summary>
	/// A serialized string set in the Inspector and kept next to mediaCtrl.
	/// </summary>
	public string showGestrueVideo;


	public GameObject objSkipButton;
	
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
	} 	
}
