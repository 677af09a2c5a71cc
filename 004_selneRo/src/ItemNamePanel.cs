/*
 * Shows an item's name as a label that follows the item's head. Init fills the label from the
 * item's battle data, colours it by quality and points an HPFollowTarget at the item's
 * "Dummy_Head_0" transform. ResetPanel detaches and hides the panel so it can be reused for
 * another item. Update hides the panel once its cached transform has no parent.
 */
using UnityEngine;
using System.Collections.Generic;
using selneRo.GameLogic.ItemUnit;
using cybeZo;
using selneRo;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.Prop.GameProp.ConcreteProp;

public class ItemNamePanel : NGUIBasePanel {

	ItemUnit m_actor;
	
	UILabel m_Name;

	static List<ItemUnit> mCachedEnemyHeroList = new List<ItemUnit>();
	
	public ItemNamePanel() {
	}

	void Start() {		
		if (this.collider != null) {
			// 不处理BoxCollider消息
			this.collider.enabled = false;	
		}
		TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.AddListener(OnBattleStateChange);
	}
	
	/// <summary>
	/// The listener removes itself the first time cur is true, so later battle-state changes never
	/// reach this panel.
	/// </summary>
	void OnBattleStateChange(bool cur, bool last) {
		// 只处理进入战斗的消息
		if (cur == true) {
			TSingleton<LevelInfoManager>.GetInstance().m_BattleStarted.RemoveListener(OnBattleStateChange);
		}		
	}
	
	public void ResetPanel() {
		RemoveListener();	

		m_actor = null;

		if (this.gameObject.transform.parent != null) {
			this.gameObject.transform.parent = null;
		}
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// A null actor returns at once and leaves the previous actor and label unchanged.
	/// </summary>
	public void Init(ItemUnit actor) {
		if (actor == null)
			return;
		
		RemoveListener();
		m_actor = actor;

		m_Name = this.GetWidget<UILabel>("Name", false);
		if (m_Name != null) {
			BattleProp propData = BattlePropManager.GetInstance().GetData(m_actor.ItemID);
			if (propData != null)
				m_Name.text = string.Format("{0}", propData.Name);
		}			

		AddListener();

		HPFollowTarget followTarget = GetComponent<HPFollowTarget>();
		Transform gObj = actor.findUserTransform("Dummy_Head_0");
		// If the head transform or the follow component is missing, the panel is hidden, but
		// m_actor and the label text stay set.
		if (gObj == null || followTarget == null) {
			this.gameObject.SetActive(false);
			return;
		}

		followTarget.target = gObj;
		
		gameObject.transform.localPosition = new Vector3(0.0f, 2000.0f, 0.0f);

		_SetNameColor();
	}

	void AddListener() {
		if (m_actor == null)
			return;
	}
	
	/// <summary>
	/// A quality other than the five checked here leaves the label's current colour unchanged.
	/// </summary>
	void _SetNameColor() {
		BattleProp propData = TSingleton<BattlePropManager>.GetInstance().GetData(m_actor.ItemID);
		if (propData == null) {
			return;
		}
		if (null == m_Name) {
			return;
		}
		
		if (propData.Quality == (int)Quality.E_Quality_White) {
			m_Name.color = Color.white;
		}
		else if (propData.Quality == (int)Quality.E_Quality_Green) {
			m_Name.color = Color.green;
		}
		else if (propData.Quality == (int)Quality.E_Quality_Blue) {
			m_Name.color = Color.blue;
		}
		else if (propData.Quality == (int)Quality.E_Quality_Purple) {
			// Each channel is divided by 255 to get Unity's 0 to 1 range, so purple comes out as
			// about (0.80, 0, 0.80).
			m_Name.color = new Color(205.0f/255, 0.0f/255, 205.0f/255);
		}
		else if (propData.Quality == (int)Quality.E_Quality_Orange) {
			m_Name.color = new Color(238.0f/255, 238.0f/255, 0.0f/255);
		}		
	}
	
	void OnEnable() {
		if (m_actor == null)
			return;
	}

	protected override void OnDestroy() {
		RemoveListener();
		
		m_actor = null;
		
		base.OnDestroy();		
	}	

	void RemoveListener() {
		if (m_actor == null)
			return;
	}

	void Update() {
		if (_cachedTransform && _cachedTransform.parent == null && gameObject.activeSelf) {
			this.gameObject.SetActive(false);
		}
	}
	
	protected override void Awake() {
		base.Awake();

		// If an XDataItemNamePanel component is present, its enabled flag decides whether this
		// panel's Update runs.
		XDataItemNamePanel xdData = GetComponent<XDataItemNamePanel>();
		if (xdData != null)
			this.enabled = xdData.enabled;
	}
}
