/*
 * Present message panel with a texture, title and description labels and a get button; Awake binds
 * it by type name.
 */
using UnityEngine;
using selneRo;
using selneRo.Project.UIScript;
///<summary>
///for script generate ingore
///</summary>
public class XDataMessagePresentPanel : XDataNGUIBasePanel
{
    public UITexture tex;
    public UILabel title;
    public UILabel desc;
    public GameObject getBtn;
    
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
    }
}
