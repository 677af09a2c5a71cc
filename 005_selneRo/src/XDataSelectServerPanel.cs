/*
 * Holds a background texture, name label, clear and select buttons and a list root, and binds its
 * GameObject to CodeUpdateManager in Awake.
 */
using UnityEngine;
using selneRo;

public class XDataSelectServerPanel : XDataNGUIBasePanel
{
    public UITexture background;
    public UILabel name;
    public GameObject btnClear;
    public GameObject btnSelect;
    public GameObject listRoot;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
