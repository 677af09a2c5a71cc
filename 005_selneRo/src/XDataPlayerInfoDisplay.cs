/*
 * References for a player info bar: nickname label, avatar and frame textures, and the frame
 * effect. They are bound by type name when the object awakes.
 */
using UnityEngine;

/// <summary>
/// 玩家信息栏绑定脚本
/// </summary>
public class XDataPlayerInfoDisplay : MonoBehaviour
{
    #region SerializeField

    public UILabel lbPlayerName;            //玩家昵称
    public UITexture texPlayerIcon;         //玩家头像
    public UITexture texHeadFrame;          //玩家头像框
    public GameObject objFrameEffect;       //头像框特效

    #endregion

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
