/*
 * Holds six labels, three for each side, for hero kills, money and towers; Awake registers the
 * class name with CodeUpdateManager.
 */
using UnityEngine;

public class XDataObTeamScoreDisplay : MonoBehaviour {

    public UILabel lab_OurKillHeroNum;
    public UILabel lab_OurMoneyNum;
    public UILabel lab_OurTowerNum;
    public UILabel lab_EnemyKillHeroNum;
    public UILabel lab_EnemyMoneyNum;
    public UILabel lab_EnemyTowerNum;
    /// <summary>
    /// 监听广播
    /// </summary>
    private void Awake()
    {
        CodeUpdateManager.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
