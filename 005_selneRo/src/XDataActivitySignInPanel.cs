using UnityEngine;

/// <summary>
/// Hosts the two sign-in sub-pages.
/// </summary>
public class XDataActivitySignInPanel : XDataNGUIBasePanel
{
    public GameObject cumulateSignIn; //累计签到
    public GameObject monthSignIn; //月度签到

    // Use this for initialization
    void Awake()
    {
        // Binds on wake under the class name.
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
