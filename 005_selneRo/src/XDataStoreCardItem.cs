/*
 * Icon texture and description label for one store card. Awake binds the GameObject by type name.
 */
using UnityEngine;

public class XDataStoreCardItem : MonoBehaviour
{
    public UITexture icon;
    public UILabel desc;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
