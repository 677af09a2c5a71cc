/*
 * Holds an entry's icon, frame and name label, and binds its GameObject to CodeUpdateManager on
 * Awake.
 */
using UnityEngine;
using selneRo;

public class XDataLeagueSignUpItem : MonoBehaviour
{
    public UITexture icon;
    public UITexture frame;
    public UILabel name;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
