/*
 * Holds the title, time and intro labels, a go button with its label, and a texture, and binds
 * them to CodeUpdateManager under the type name in Awake.
 */
using UnityEngine;

public class XDataTempTextureActivityPanel : XDataNGUIBasePanel
{
    public UILabel title;
    public UILabel time;
    public GameObject goBtn;
    public UILabel goBtnName;
    public UILabel intro;
    public UITexture texture;

    // Use this for initialization
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
