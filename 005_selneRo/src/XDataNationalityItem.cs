/*
 * Holds the flag sprite, name label and frame for one nationality entry, and binds them to
 * CodeUpdateManager in Awake.
 */
using UnityEngine;

public class XDataNationalityItem : MonoBehaviour
{
    public UISprite flag;
    public UILabel name;
    public GameObject frame;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
