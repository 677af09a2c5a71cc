/*
 * Shows a low-health warning overlay for the main hero. Until the hero is found, Update looks it
 * up each frame by the level's main-hero ID. Once found, it subscribes updateBlood to current-HP
 * changes. updateBlood turns the HP ratio into the panel's alpha and plays the attached animation
 * when HP falls. Awake copies settings from an XDataAlertPanel component before the base Awake
 * runs, and OnDestroy unsubscribes and drops its references.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

public class AlertPanel : NGUIBasePanel {
	
	private DynamicCharactor _actor;
	private Animation _animation;
	public UISprite sprite;
	private UIPanel _panel;

	/// <summary>
	/// Alpha starts rising once HP falls below this ratio. With 0.8 and 0.3, 450/1000 HP gives
	/// (0.8-0.45)/(0.8-0.3) = 0.7.
	/// </summary>
	public float _startAlertRate = 0.8f; //开始警报的血量比例
	/// <summary>
	/// At this ratio the computed alpha reaches 1. Below it, the formula gives values above 1.
	/// </summary>
	public float _endAlertRate = 0.3f; //最大程度警报的血量比例

	void Start () {
		
		_animation = animation;
		
		_panel = GetComponent<UIPanel>();
	}
	
	void Update () {
	
		// After _actor is set, the lookup stops, so the listener is registered only once.
		if(_actor == null)
		{
			int mainHeroID = cybeZo.TSingleton<LevelInfoManager>.GetInstance().GetMainHeroID();
		_actor = selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor.DynamicCharactorMgr.GetInstance().FindCharactor(mainHeroID);
		
		if(_actor != null && _actor.DynamicData != null)
				_actor.DynamicData.AddDataChangeListener((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_HP,updateBlood);
		}
	}
	
	protected override void  OnDestroy ()
	{
		if(_actor != null && _actor.DynamicData != null)
			_actor.DynamicData.RemoveDataChangeListener((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_HP,updateBlood);

			
		sprite = null;
		_panel = null;
		_animation = null;
		_actor = null;
	}
	
	void updateBlood(int cur, int last)
	{
		int hpcur;
		if(!_actor.DynamicData.GetValue((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_HP, out hpcur))
			return;
		
		int hpmax;
		if(!_actor.DynamicData.GetValue((int)evvaRa.Charactor.CharactorDataDefine.EACTORDATA.HERO_CURR_HP_LIMIT, out hpmax))
			return;
		
		// A non-positive max HP is replaced by 1 so the ratio never divides by zero.
		if(hpmax <= 0)
			hpmax = 1;
		
		float irate = 1.0f * hpcur / hpmax; 
		
		if(irate < _startAlertRate)
		{
			float alertRate =  1;
			
			// Equal thresholds would make the denominator zero, so alpha stays 1.
			if(_startAlertRate != _endAlertRate)
				 alertRate = (_startAlertRate - irate)/(_startAlertRate - _endAlertRate);
			
			if(_panel != null)
				_panel.alpha = alertRate;
			
			// The animation plays only when HP decreased, not when it is healed.
			if(cur < last)
				_animation.Play();
		}
		else
		{
			if(_panel != null)
				_panel.alpha = 0;
		}
	}
	
	protected override void  Awake ()
	{	
		XDataAlertPanel data = GetComponent<XDataAlertPanel>();
		if(data != null)
		{
			enabled = data.enabled;
			
			sprite = data.sprite;
			_startAlertRate = data._startAlertRate;
			_endAlertRate = data._endAlertRate;
		}
		
		base.Awake();
	}
}
