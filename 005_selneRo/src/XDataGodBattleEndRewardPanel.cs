using UnityEngine;

/// <summary>
/// Labels and audio IDs for the god-battle reward panel. It registers under its class name.
/// </summary>
public class XDataGodBattleEndRewardPanel : MonoBehaviour 
{
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);   
    }
	public UILabel godHonor;
	public UILabel godStone;
    public UILabel godPower;
	public UILabel attack;
	public UILabel defend;
	public UILabel time;

	#region Sound Effect Data
	
	public int winAudioID; // The audio id when victory.
	
	public int loseAudioID; // The audio id when failure.
	#endregion
}
