/*
 * Serialized references for a corps create/modify form: icon, name and description labels, type,
 * minimum honor and four buttons; Awake registers the GameObject with CodeUpdateManager.
 */
using UnityEngine;

public class XDataCreateCorpsPanel : XDataNGUIBasePanel
{
    public UITexture icon;
    public UILabel nameInput;
    public UILabel descInput;
    public UILabel type;
    public UILabel minHonor;
    public GameObject create;
    public GameObject modify;
    public GameObject exitBtn;
    public GameObject saveBtn;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
