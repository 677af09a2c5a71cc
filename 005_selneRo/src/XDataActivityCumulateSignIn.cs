/*
 * Holds references for the cumulative sign-in view and registers them with CodeUpdateManager under
 * the runtime type name when Awake runs.
 */
using UnityEngine;

public class XDataActivityCumulateSignIn : MonoBehaviour
{
    public UILabel title;
    public GameObject getBtn;
    public GameObject gotTag;
    public UIScrollView scrollView;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
