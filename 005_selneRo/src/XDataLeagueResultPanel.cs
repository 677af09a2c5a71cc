/*
 * Holds a corps icon, a name label and the UISprite expSlider, and binds its GameObject to
 * CodeUpdateManager on Awake.
 */
using UnityEngine;
using selneRo;

public class XDataLeagueResultPanel : XDataNGUIBasePanel
{
    public UITexture corpsIcon;
    public UILabel name;
    public UISprite expSlider;
    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
