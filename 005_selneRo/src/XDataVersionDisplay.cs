/*
 * Holds the version-number label and binds its GameObject under its type name on Awake.
 */
using UnityEngine;

/// <summary>
/// 当前版本号显示面板
/// </summary>
public class XDataVersionDisplay : MonoBehaviour
{
    #region SerializeField

    public UILabel lbVersion;        //当前版本号文本

    #endregion

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
