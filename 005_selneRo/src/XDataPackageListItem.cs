/*
 * Name label, icon texture and root transform for one package list entry. Awake binds the
 * GameObject by type name.
 */
using UnityEngine;

public class XDataPackageListItem : MonoBehaviour
{
    public UILabel name;
    public UITexture icon;
    public Transform root;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
