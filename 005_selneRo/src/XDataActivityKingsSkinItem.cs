/*
 * Holds the award root, button and state label for a skin item, and binds them to
 * CodeUpdateManager by type name in Awake.
 */
using UnityEngine;

public class XDataActivityKingsSkinItem : MonoBehaviour
{
    public GameObject awardRoot;
    public GameObject btn;
    public UILabel state;
    // Use this for initialization
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
