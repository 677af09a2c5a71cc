/*
 * Holds Inspector-set widgets for an active-profile entry and, on Awake, registers its GameObject
 * with CodeUpdateManager under the runtime class name.
 */
using UnityEngine;

public class XDataActiveProfileItem : MonoBehaviour
{
    public UILabel activeName;
    public UILabel remainTime;
    public GameObject newTag;
    public GameObject detaiBtn;

    // Use this for initialization
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
