/*
 * Gathers the widgets of a hero panel: picture, name, rarity texture, star objects, a right panel,
 * highlights and left buttons. In Awake it binds its GameObject to CodeUpdateManager, keyed by
 * GetType().Name.
 */
using System.Collections.Generic;
using UnityEngine;
using selneRo;
using selneRo.Project.UIScript;

public class XDataHeroManagePanel : XDataNGUIBasePanel
{
    public UITexture texHeroPicture;
    public UILabel lbHeroName;
    public UITexture texRareLevel;

    /// <summary>
    /// The five-slot default holds only until Unity replaces it with serialized inspector data.
    /// </summary>
    public GameObject[] objStarNum = new GameObject[5];
    public GameObject objRightPanel;
    public List<XDataCommonHighLight> highlights = new List<XDataCommonHighLight>();
    public List<GameObject> leftButtons = new List<GameObject>();

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
    void Start()
    {

    }
}
