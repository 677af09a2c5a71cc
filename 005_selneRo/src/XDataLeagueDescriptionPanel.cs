/*
 * Has no fields and only binds its GameObject to CodeUpdateManager on Awake.
 */
using UnityEngine;
using selneRo;

public class XDataLeagueDescriptionPanel : MonoBehaviour
{
    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
