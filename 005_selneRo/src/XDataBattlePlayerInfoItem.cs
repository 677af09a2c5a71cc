/*
 * Per-player row holding tag, name, icon, relive cooldown widgets, country icon and two cooldown
 * sliders, bound on Awake.
 */
using UnityEngine;

public class XDataBattlePlayerInfoItem : MonoBehaviour {
	public	XDataPlayerTag tag;
	public	UILabel name;
	public	UISprite icon;
	public	UILabel reliveCDTime;
	public	UISprite reliveCD;
	public	UISprite countryIcon;
	public	UISlider flashCDSlider;
    public UISlider converyCDSlider;
	void Awake()
	{
		CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
	}
}
