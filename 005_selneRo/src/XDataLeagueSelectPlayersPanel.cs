/*
 * Holds separate roots for five-player and three-player layouts, a process root, a schedule object
 * and a logo, and binds to CodeUpdateManager in Awake.
 */
using UnityEngine;
using selneRo;

public class XDataLeagueSelectPlayersPanel : XDataNGUIBasePanel
{
    public Transform players5Root;
    public Transform player3Root;
    public Transform processesRoot;
    public GameObject schedule;
    public UITexture logo;
    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
