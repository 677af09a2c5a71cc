/*
 * Holds a slot's empty and filled state objects, icon, frame, name and close object, and binds its
 * GameObject to CodeUpdateManager on Awake.
 */
using UnityEngine;
using selneRo;

public class XDataLeagueMatchPlayerItem : MonoBehaviour
{
    public GameObject noPlayer;
    public GameObject hasPlayer;
    public UITexture icon;
    public UITexture frame;
    public UILabel name;
    public GameObject close;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
