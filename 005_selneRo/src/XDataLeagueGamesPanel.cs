/*
 * Keeps an array of match item objects and binds its GameObject to CodeUpdateManager in Awake.
 */
using UnityEngine;
using selneRo;

public class XDataLeagueGamesPanel : XDataNGUIBasePanel
{
    public GameObject[] matchItems;
    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
