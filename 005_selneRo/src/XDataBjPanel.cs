/*
 * Panel holding logout and settings button objects; on Awake it binds its GameObject to
 * CodeUpdateManager under its runtime type name.
 */
using UnityEngine;
using selneRo;
using selneRo.Project.UIScript;
///<summary>
///for script generate ingore
///</summary>
public class XDataBjPanel : XDataNGUIBasePanel
{
    public GameObject logoutBtn;
    public GameObject setBtn;
    
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
    }
}
