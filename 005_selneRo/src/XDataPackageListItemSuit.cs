/*
 * A root object and a description label for one suit entry. Awake binds the GameObject by type
 * name.
 */
using UnityEngine;

public class XDataPackageListItemSuit : MonoBehaviour
{
    public GameObject root;
    public UILabel desc;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
