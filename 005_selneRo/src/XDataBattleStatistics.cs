/*
 * Holds four labels for hero and soldier kill counts, one pair for each side, and registers its
 * class name on Awake.
 */
using UnityEngine;

public class XDataBattleStatistics: MonoBehaviour {

    public UILabel myKillHeroNum;
    public UILabel enmKillHeroNum;
    public UILabel myKillSoldierNum;
    public UILabel enmKillSoldierNum;
    /// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {

        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
    void Start()
    {
    }
}
