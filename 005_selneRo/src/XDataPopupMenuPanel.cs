/*
 * Holds the widgets, item prefab and root, alpha tween, scroll panel, content strings and the
 * length and height values for a popup menu. In Awake it binds its game object to
 * CodeUpdateManager.
 */
using System.Collections.Generic;
using UnityEngine;

public class XDataPopupMenuPanel : MonoBehaviour
{
    public GameObject SwitchButton;
    public UIWidget frame;
    public UILabel selectedValue;
    public GameObject prefab;
    public Transform Root;
    public TweenAlpha popupItemsAlpha;
    public UIWidget bg;
    public List<string> contents;
    public int LengthLimit;
    public int frameHeight;
    public int bgHeight;
    public UIPanel scrollPanel;
    void Awake ()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind (this.GetType ().Name, this.gameObject);
    }
}
