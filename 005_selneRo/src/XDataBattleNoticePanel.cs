/*
 * Panel-level notice settings: two animation clip names and integer sound IDs for kill, tower and
 * equipment events, bound by runtime type name in Awake.
 */
using UnityEngine;

public class XDataBattleNoticePanel : XDataNGUIBasePanel
{
	/// <summary>
	/// Clip names are plain strings, so renaming a clip in the animation asset must be matched here
	/// or in the Inspector.
	/// </summary>
	public string DefaultSituationAnim = "SituationNoticeAnimation";
	public string KillSituationAnim = "KilledAnimation";
	
	public int DestroyTowerAudioID;
	public int FirstBloodAudioID;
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
	
	public int GodBossDropEquip;
	public int GodBroadGetEquip;
	
	
	
	// Use this for initialization
	void Awake () {
		CodeUpdateManager.Instance.bind(this.GetType().Name, gameObject);
	}
	
	void Start () {
	}
}
