/*
 * Pause panel holding a cooldown sprite plus title, tips and cooldown labels, bound on Awake.
 */
using UnityEngine;



public class XDataBattlePauseStatePanel : XDataNGUIBasePanel {

	public	UISprite	sptCDTime;
	public	UILabel		lbPanelTitle;
	public	UILabel		lbtips;
	public	UILabel		lbCDTime;

	void Awake()
	{
		CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
	}
}
