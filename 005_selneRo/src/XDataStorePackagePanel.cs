/*
 * Store package panel with prior, next and buy buttons, an Animation reference and the package
 * item. Awake binds it under its type name.
 */
using UnityEngine;

public class XDataStorePackagePanel : XDataNGUIBasePanel
{

    public GameObject priorBtn;
    public GameObject nextBtn;
    public GameObject buyBtn;
    public Animation animation;
    public GameObject packageItem;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
