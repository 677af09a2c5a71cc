using UnityEngine;

/// <summary>
/// Spectator battle-end panel with only time, scores and player bars. It registers under its class
/// name.
/// </summary>
public class XDataObBattleEndPanel : XDataNGUIBasePanel {
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);    
    }
    
    #region Top

    // 战斗时间
    public UILabel time;
    #endregion
    
    #region Right

    // Dispaly the Red score.
    public UILabel allyScore = null;

    // Display the Blue score.
    public UILabel enemyScore = null;

    // Player bar.
    public GameObject[] playerItems;


    #endregion

}
