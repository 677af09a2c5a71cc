/*
 * Holds labels and images for a listed corps entry, including member count, team score, level
 * sprite, ticket count and join condition, and binds to CodeUpdateManager in Awake.
 */
using UnityEngine;
using selneRo;

public class XDataLeaguePublishedCorpsItem : MonoBehaviour
{
    public UILabel name;
    public UILabel type;
    public UITexture icon;
    public UILabel memberNum;
    public UILabel teamScore;
    public UISprite level;

    public UILabel ticketCount;
    public UILabel joinCondition;

    private void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
