/*
 * Character info panel with mode menu buttons, their animations, mode panels and root, table menu
 * buttons, flags and panels, and tip buttons; Awake binds it.
 */
using System.Collections.Generic;
using UnityEngine;
using selneRo;

public class XDataNewCharInfoPanel : MonoBehaviour {

    /*模式 SR RANK OPENUP ARAM*/
    public List<GameObject> m_ModeMenuButton;
    public List<Animation> m_ModeMenuButtonAnimation;
    public List<GameObject> m_ModePanel;
    public UIPanel m_ModePanelRoot;

    /*SR 中的 列表 基础数据 英雄池*/
    public List<GameObject> m_TableMenuButton;
    public List<GameObject> m_TableMenuButtonSelectFlag;
    public List<GameObject> m_TablePanel;

    /// <summary>
    /// A plain array, unlike the List fields above; Unity serializes both kinds alike.
    /// </summary>
    public GameObject[] tipButton;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
    }
}
