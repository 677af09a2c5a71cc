/*
 * Battle statistics panel: lists of switch buttons with on and off flags, statistic labels and two
 * mesh filters; Awake binds it by type name.
 */
using System.Collections.Generic;
using UnityEngine;
using selneRo;

public class XDataNewCharBattleInfoPanel : MonoBehaviour {

    /// <summary>
    /// The three lists are filled separately in the Inspector; nothing here keeps their lengths
    /// equal.
    /// </summary>
    public List<GameObject> m_BattleCountSwtichButton;
    public List<GameObject> m_BattleCountSwtichButtonOnFlag;
    public List<GameObject> m_BattleCountSwtichButtonOffFlag;


    /*基础数据统计信息*/
    public UILabel m_KDA;
    public UILabel m_EyeCount;               //眼位
    public UILabel m_MonsterCount;   
    public UILabel m_Towercount;
    public UILabel m_PentaKillCount;     
    public UILabel m_TrobleKillCount;        
    public UILabel m_FirstBloodCount;     
    public UILabel m_DragonCount;

    /*雷达图信息*/
    public MeshFilter m_MeshFilter;
    public MeshFilter m_MeshFilterLine;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
    }
}
