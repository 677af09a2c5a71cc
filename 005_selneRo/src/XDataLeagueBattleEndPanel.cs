using UnityEngine;

/// <summary>
/// League battle-end panel references. It registers with the code-update manager under its class
/// name.
/// </summary>
public class XDataLeagueBattleEndPanel : XDataNGUIBasePanel 
{
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);   
    }
    #region Top

    // Top battle rewards.
    public GameObject[] battleAwardItems = null;

    // Talent stone
    public GameObject[] talentStoneItems = null;

    // Displaying the battle time.
    public UILabel time = null;
    
    //warn text
    public UILabel warn;
    public GameObject doubleCard = null;
    public GameObject xTimesCoin = null;

    public Transform[] promotionTrans = null;

    #endregion

    #region Right

    // Dispaly the Red score.
    public UILabel allyScore = null;

    // Display the Blue score.
    public UILabel enemyScore = null;

    // Player bar.
    public GameObject[] playerItems;
    #endregion

    #region Sound Effect Data

    public int winAudioID;
    public int loseAudioID;
    public int talentStoneAudioID;
    #endregion


    /// <summary>
    /// The share button shown after a 5v5 victory.
    /// </summary>
    public GameObject shareBtn; //5v5胜利显示分享

    //"LargeScore_DG"
    public string showScoreAnimName;
    //"LargeScore"
    public string reportAnimName;

    /// <summary>
    /// Hero portrait slots in prefab order.
    /// </summary>
    public UITexture[] heroTextures;
	
}
