/*
 * Join request row with icon, head frame, name, description, honor, corps and country icon; Awake
 * binds it by type name.
 */
using UnityEngine;
using selneRo;

public class XDataCorpsRequestItem : MonoBehaviour
{
    public UITexture icon;
    public UITexture headFrame;
    public UILabel name;
    public UILabel desc;
    public GameObject honor;
    public GameObject corps;
    public UISprite countryIcon;
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
    }
}
