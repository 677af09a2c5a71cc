/*
 * Extends the base notice with attacker, defender and defender clone slots that each carry a
 * country icon, plus two labels, side colors and audio IDs. Awake runs base.Awake before binding
 * under the runtime type name.
 */
using UnityEngine;

public class XDataBattleNoticeNormal : XDataBaseBattleNotice
{
	public GameObject attackObj;
	
	public UISprite attackIcon;
	public UISprite attackIconFrame;
	public UITexture attackHeadFrame;
	public UISprite attackCountryIcon;
	
	public GameObject defendObj;
	
	public UISprite defendIcon;
	public UISprite defendIconFrame;
	public UITexture defendHeadFrame;
	public UISprite defendCountryIcon;
	
	public UISprite defendCloneIcon;
	public UISprite defendCloneIconFrame;
	public UITexture defendCloneHeadFrame;
	public UISprite defendCloneCountryIcon;
	
	public UILabel content;
	public UILabel subContent;
	
	/// <summary>
	/// Ally green and enemy red; these initializers are only defaults, and serialized Inspector
	/// values replace them.
	/// </summary>
	public Color allyColor = new Color(25/255f, 151/255f, 43/255f);
	public Color enemyColor = new Color(155/255f, 20/255f, 14/255f);
	public	int DestroyTowerAudioID;
	public	int FirstBloodAudioID;
	public int DoubleKillAudioID;
	public int NormalKillAudioID;
	public int KillSpreeAudioID;
	public int DominatingAudioID;
	public int WickedSickAudioID;
	public int GodLikeAudioID;
	public int HolyShitAudioID;
	
	public int ShutDownAudioID;
	public int AcedAudioID;
	
	/// <summary>
	/// Integer sound IDs; they stay zero when left unset in the Inspector.
	/// </summary>
	public int TripleKillAudioID;
	public	int UltraKillAudioID;
	public int RampageAudioID;
	
	// Use this for initialization
	protected override void Awake ()
	{
		base.Awake ();
		CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
	}
	
}
