/*
 * Holds an active-state object and an inactive-state UIWidget, and binds its GameObject to
 * CodeUpdateManager in Awake.
 */
using UnityEngine;
using selneRo;

public class XDataLeagueMatchProcessItem : MonoBehaviour
{
    public GameObject activeState;
    public UIWidget unactiveState;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
