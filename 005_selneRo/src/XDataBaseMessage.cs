/*
 * Holds Inspector-set labels, an OK button and an atlas for a message panel, and binds itself to
 * CodeUpdateManager by type name on Awake.
 */
using UnityEngine;

public class XDataBaseMessage : XDataNGUIBasePanel
{
    public UILabel Content;
    public UILabel ContentBk;
    public UILabel LongContent;
    public GameObject OkButton;
    public UILabel LabelOK;

    public UIAtlas atlas;

    void Awake()
    {
        // GetType().Name gives the runtime type, so subclasses such as XDataMessageCheckPanel bind
        // under their own name.
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
