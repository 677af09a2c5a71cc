using UnityEngine;

/// <summary>
/// Holds the labels, buttons, map, three video objects and a MediaPlayerCtrl of a tutorial panel.
/// It binds to CodeUpdateManager by type name on Awake.
/// </summary>
public class XDataBattleTeachTexturePanel : XDataNGUIBasePanel {

	public UILabel lbTitle;
	public UILabel lbContent;
	public GameObject objClickTips;
	public GameObject objButton;
	
	public GameObject objMap;
	
	public GameObject objUniqueSkillVideo;
	public GameObject objTowerVideo;
	public GameObject objTussockVideo;

	public MediaPlayerCtrl mediaCtrl;

	/// <summary>
	/// Three serialized strings set in the Inspector, kept next to mediaCtrl and the video objects.
	/// </summary>
	public string showSkillVideo;
	public string towerWarnVideo;
	public string glassWarnVideo;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
	} 		
}
