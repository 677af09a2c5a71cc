/*
 * Holds three audio IDs, five Texture2D assets and four UITexture targets, and binds to
 * CodeUpdateManager by type name on Awake.
 */
using UnityEngine;

public class XDataBattleTeachViewRoot : MonoBehaviour 
{
    /// <summary>
    /// These are plain serialized ints, so an ID left unset in the Inspector stays 0.
    /// </summary>
    public int IntroShowAudioID;
    public int IntroHideAudioID;
    public int IntroFinishAudioID;

	/// <summary>
	/// There is one Texture2D for each suffix: CHS, En, CHT, Ja and Ko.
	/// </summary>
	public Texture2D  switchTexCHS;
	public Texture2D  switchTexEn;
	public Texture2D  switchTexCHT;
	public Texture2D  switchTexJa;
	public Texture2D  switchTexKo;
	public UITexture  switchHero;
	public UITexture  switchSoldier;
	public UITexture  switchHeroClone;
	public UITexture  switchSoldierClone;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
	} 		
}
