/*
 * Holds a player entry's icon, frame, name, state label, joined marker and self background, and
 * binds its GameObject to CodeUpdateManager when Awake runs.
 */
using UnityEngine;
using selneRo;

public class XDataLeagueCorpsPlayerItem : MonoBehaviour
{
    public UITexture icon;
    public UITexture frame;
    public UILabel name;

    public UILabel state;
    public GameObject joined;
    public GameObject selfBg;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
