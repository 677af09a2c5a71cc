/*
 * Rank panel holding an array of rank item objects. It binds itself by type name on Awake.
 */
using UnityEngine;

public class XDataPlayerRankPanel : XDataNGUIBasePanel
{
    #region SerializeField
    public GameObject[] rankItems;
    #endregion

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
