/*
 * Holds a time label, corps objects, a detail object and an extraH float, and binds them to
 * CodeUpdateManager on Awake.
 */
using UnityEngine;

public class XDataObMatchItem : MonoBehaviour
{
    public UILabel time;
    public GameObject[] corpsItems;
    public GameObject detail;
    public float extraH;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
