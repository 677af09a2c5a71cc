/*
 * Holds Inspector-set integer audio IDs, one per step and one per warning, together with four
 * float timing values. In Awake it passes its class name and GameObject to CodeUpdateManager.bind.
 */
using UnityEngine;

public class XDataTeachController : MonoBehaviour
{
	public int MoveAudioID;
	public int AttackSoldierAudioID;
	public int SwitchSoldierAudioID;
	public int LevelUpAudioID;
	public int UseSkillAudioID;
	public int OpenShopAudioID;
	public int ShowEquipAudioID;
	public int BuyEquipAudioID;
	public int SwitchHeroAudioID;
	public int StartBattleAudioID;
	public int WinReasonAudioID;

	/// <summary>
	/// This group holds the audio IDs named for warnings, kept apart from the step audio IDs above.
	/// </summary>
	public int MoveWarnAudioID;
	public int AttackWarnAudioID;
	public int DragDownWarnAudioID;
	public int LevelUpSkillWarnAudioID;
	public int UseSkillWarnAudioID;
	public int DragUpWarnAudioID;

	/// <summary>
	/// These floats have no initializer, so they are 0 unless a value is set in the Inspector.
	/// </summary>
	public float UnMoveTime;
	public float UnFinishTime;
	public float UnFinishAudioWarnTime;
	public float CrackWallWarnTime;

	private void Awake()
	{
		SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, this.gameObject);
	}
}
