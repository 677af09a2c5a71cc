/*
 * Member row with icon, head frame, name, country icon, state, add-friend and chat buttons; Awake
 * binds it by type name.
 */
using UnityEngine;
using selneRo;

public class XDataCorpsMemberItem : MonoBehaviour
{
    public UITexture icon;
    public UITexture headFrame;
    public UILabel name;
    public UISprite countryIcon;
    public UILabel state;
    public GameObject addFriendBtn;
    public GameObject chatBtn;


    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, gameObject);
    }
}
