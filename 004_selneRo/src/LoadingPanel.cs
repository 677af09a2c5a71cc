/*
 * Loading panel with an icon child named "Loading" and a text child named "Label", both found in
 * Awake. Show turns the icon on and the text off, and ShowText does the reverse. Outside the two
 * hall scenes, both log an error and hide the panel, yet they still set the children afterward.
 */
using UnityEngine;
using cybeZo;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

public class LoadingPanel : NGUIBasePanel
{
    GameObject iconGo;
    GameObject labelGo;

    public override void Show()
    {
        base.Show();
        if (Application.loadedLevelName != "GameHallScene" && Application.loadedLevelName != "OffLineHallScene")
        {
            Debug.LogError(UIHelper.getString(231));
            this.Hide();
        }
        if (iconGo)
            iconGo.SetActive(true);
        if (labelGo)
            labelGo.SetActive(false);
            
    }

    public void ShowText()
    {
        base.Show();
        if (Application.loadedLevelName != "GameHallScene" && Application.loadedLevelName != "OffLineHallScene")
        {
            Debug.LogError(UIHelper.getString(231));
            this.Hide();
        }
        if (iconGo)
            iconGo.SetActive(false);
        if (labelGo)
            labelGo.SetActive(true);
    }

    protected override void Awake()
    {
        base.Awake();

        // A missing child leaves its field null, and the checks in Show and ShowText then skip it.
        if (this.transform.Find("Loading"))
        {
            iconGo = this.transform.Find("Loading").gameObject;
        }
        if (this.transform.Find("Label"))
        {
            labelGo = this.transform.Find("Label").gameObject;
        }

    }

}
