/*
 * Holds the icon, name, score, member-name and ID labels for a corps entry, and binds them to
 * CodeUpdateManager in Awake.
 */
using UnityEngine;

public class XDataObMatchCorpsItem : MonoBehaviour
{
    public UITexture icon;
    public UILabel name;
    public UILabel score;
    public UILabel[] memberNames;
    public UILabel corpsID;

  
    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
