/*
 * Holds a free-time label, hero root and item prefab, and registers them with CodeUpdateManager on
 * Awake.
 */
using UnityEngine;

public class XDataWeekFreeHeroPanel : XDataNGUIBasePanel
{
    public UILabel freeTimeLabel;
    /// <summary>
    /// The null initializer only matters when nothing is assigned in the Inspector.
    /// </summary>
    public Transform freeHeroRoot = null;
    public GameObject freeHeroItemPrefab;

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(GetType().Name, gameObject);
    }
}
