/*
 * Invite panel with a query input, return button and separate friend and member scroll views;
 * Awake binds it by type name.
 */
using UnityEngine;
using selneRo;

///<summary>
///for script generate ingore
///</summary>
public class XDataCorpsInvitePanel : XDataNGUIBasePanel
{
    public UIInput queryInput;
    public GameObject returnBtn;
    public UIScrollView friendScrollView;
    public UIScrollView memberScrollView;


    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
    }
}
