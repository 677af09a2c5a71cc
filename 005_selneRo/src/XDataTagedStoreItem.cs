/*
 * Holds discount, new and time tag objects; Awake passes its type name and object to
 * CodeUpdateManager's bind.
 */
using UnityEngine;

public class XDataTagedStoreItem : MonoBehaviour
{
    public GameObject objDiscountTag;
    public GameObject objNewTag;

    public GameObject objTimeTag;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
