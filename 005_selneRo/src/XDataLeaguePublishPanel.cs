/*
 * Holds a content label, price icon sprite and price label, and binds its GameObject to
 * CodeUpdateManager on Awake.
 */
using UnityEngine;
using selneRo;

public class XDataLeaguePublishPanel : XDataNGUIBasePanel
{
    public UILabel content;
    public UISprite priceIcon;
    public UILabel price;
    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
