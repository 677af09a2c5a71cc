/*
 * Invite list entry with icon, frame, name, state, check mark and country icon; Awake binds it by
 * type name.
 */
using UnityEngine;
using selneRo;

public class XDataCorpsInviteItem : MonoBehaviour
{
    public UITexture icon;
    public UITexture frame;
    public UILabel name;
    public UILabel state;
    public GameObject check;
    public UISprite countryIcon;
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
    }
}
