/*
 * Holds the hero name label and texture for one week-free entry, and binds them to
 * CodeUpdateManager in Awake.
 */
using UnityEngine;

public class XDataWeekFreeHeroItem : MonoBehaviour
{
    public UILabel heroNameLabel;
    public UITexture heroTexture;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
