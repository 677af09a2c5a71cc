using UnityEngine;

/// <summary>
/// Holds an array of XDataTreasureAwardItemType and an audio ID, and binds to CodeUpdateManager by
/// type name on Awake.
/// </summary>
public class XDataTreasureAwardItem_UI : MonoBehaviour {
    public XDataTreasureAwardItemType[] AwardItems;
	public int HeroToTalentAudioID;
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
