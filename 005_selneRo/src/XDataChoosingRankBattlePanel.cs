/*
 * Holds the ranked-match size choice screen: 5v5 and 3v3 entries, a rules button, a hero-count
 * warning object and label for each size, a back button and an animation.
 */
using UnityEngine;

/// <summary>
/// 排位赛匹配数目选择界面
/// </summary>
public class XDataChoosingRankBattlePanel : MonoBehaviour
{
    #region SerializeField

    public GameObject ObjBattle5V5;                 //对战模式-排位赛5v5
    public GameObject ObjBattle3V3;                 //对战模式-排位赛3v3
    public GameObject ObjBattleRule;                //对战模式-玩法

    public GameObject Obj5V5HeroCountLimitWarning;  //英雄数量限制满足5V5最低限制警告
    public GameObject Obj3V3HeroCountLimitWarning;  //英雄数量限制满足3V3最低限制警告
    public UILabel Lab5V5NeedHeroMiniNumber;        //英雄数量限制满足5V5最低限制警告
    public UILabel Lab3V3NeedHeroMiniNumber;        //英雄数量限制满足3V3最低限制警告

    public GameObject ObjBack;                      //区域选择界面-返回

    public Animation mAnimation;

    #endregion

    void Awake()
    {
        // Binds under the name XDataChoosingRankBattlePanel.
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
