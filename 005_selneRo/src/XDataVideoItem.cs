/*
 * Holds the widgets for one video entry: time and price labels, recommend, common and match flags,
 * button and hero lists, rank-type flags, values and grid, team and search labels, load progress
 * label and icon, mask and time icon. Awake binds the GameObject to CodeUpdateManager by runtime
 * type name.
 */
using UnityEngine;
using System.Collections.Generic;
using selneRo.Project.UIScript.Observer;

public class XDataVideoItem : MonoBehaviour
{
    public UILabel lab_VideoTime;

    public GameObject obj_RecommendFlag;

    /// <summary>
    /// These lists are serialized and filled from the Inspector, so their lengths come from the
    /// prefab, not from this class.
    /// </summary>
    public List<GameObject> m_ButtonList; 

    public List<GameObject> m_VideoRankTypeFlag;

    public List<GameObject> m_HeroItem;

    public UIGrid m_VideoRankTypeRoot;

    public List<UILabel> m_VideoRankTypeValue;

    public UITexture tex_MtachTypeFlag;
    
    public GameObject obj_CommonVideoFlag;

    public GameObject obj_MatchVideoFlag;

    public GameObject obj_LoadingFlag;

    public UILabel m_RightTeamName;

    public UILabel m_LeftItemName;

    public UILabel m_SerachRightPlayerTip;

    public UILabel m_SearchLeftPlayerTip;

    public UILabel m_VideoPrice;

    public UILabel m_LoadPregress;

    public UISprite m_LoadPregressIcon;


    
    public GameObject m_Mask;

    public GameObject m_TimeIcon;


    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }

}
