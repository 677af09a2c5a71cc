/*
 * Adds attacker, defender and defender clone slots, two labels, side colors and audio IDs to the
 * inherited root and animation fields. Awake calls base.Awake before its own bind call, so the
 * base class's setup runs first.
 */
using UnityEngine;

public class XDataBattleNoticeGod : XDataBaseBattleNotice
{
	public GameObject attackObj;
	
	public UISprite attackIcon;
	public UISprite attackIconFrame;
	public UITexture attackHeadFrame;
	public GameObject attackSEFrame;
	
	public GameObject defendObj;
	
	public UISprite defendIcon;
	public UISprite defendIconFrame;
	public UITexture defendHeadFrame;
	public GameObject defendSEFrame;
	
	public UISprite defendItemIcon;

	public UISprite defendCloneIcon;
	public UISprite defendCloneIconFrame;
	public UITexture defendCloneHeadFrame;
	public GameObject defendCloneSEFrame;

	public UILabel normalContent;
	public UILabel seSubContent;

	/// <summary>
	/// Channels are 0 to 255 values divided by 255f, so 25/255f is about 0.098; alpha defaults to
	/// 1.
	/// </summary>
	public Color allyColor = new Color(25/255f, 151/255f, 43/255f);
	public Color enemyColor = new Color(155/255f, 20/255f, 14/255f);
	/// <summary>
	/// Integer IDs for kill and event sounds, set per instance in the Inspector.
	/// </summary>
	public int	DestroyTowerAudioID;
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
	public int BuySuperEquipID;
	public int KillSuperEquiperID;
	public int SuperEquiperKillID;


	
	// Use this for initialization
	protected override void Awake ()
	{
		base.Awake ();
		CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
	}
}
