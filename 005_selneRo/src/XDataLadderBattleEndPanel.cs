/*
 * Holds editor-assigned references for the ladder battle end panel: award and talent-stone items,
 * time labels, activity, double-card and promotion objects, scores, player bars, share buttons,
 * audio ids, an MVP coin label and hero textures. Awake binds its runtime type name and GameObject
 * to CodeUpdateManager. No logic runs here, so every field stays null or zero until the scene
 * assigns it.
 */
using UnityEngine;

public class XDataLadderBattleEndPanel : XDataNGUIBasePanel 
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
    /// <summary>
    /// This is a second time label kept apart from time, so each can be filled separately.
    /// </summary>
    public UILabel time_5v5 = null;

    //warn text
    public UILabel warn;

    // Activity award. 活动产出
    public GameObject activityAwardTimes = null;
    public GameObject doubleCard = null;
    public GameObject xTimesCoin = null;

    public GameObject winCard = null;
    public GameObject grade = null;
    public GameObject promotion = null;
    /// <summary>
    /// The promotion GameObject and these Transforms are assigned independently; nothing here ties
    /// their counts together.
    /// </summary>
    public Transform[] promotionTrans = null;

    #endregion
    
    #region Right

    // Dispaly the Red score.
    public UILabel allyScore = null;

    // Display the Blue score.
    public UILabel enemyScore = null;

    // Player bar.
    public GameObject[] playerItems;

    public GameObject wechatShareBtn = null;

    public GameObject facebookShareBtn = null;
    #endregion

    #region Sound Effect Data

    /// <summary>
    /// Audio ids are plain ints with no default, so each reads 0 until the scene data sets it.
    /// </summary>
    public int winAudioID;
    public int loseAudioID;
    public int winScoreAudioID;
    public int loseScoreAudioID;
    public int talentStoneAudioID;
    #endregion

    public UILabel mvpCoinAward;
    #region UITexture
    /// <summary>
    /// An array, one texture per slot; this panel holds no count check against playerItems.
    /// </summary>
    public UITexture[] heroTextures;
	#endregion
}
