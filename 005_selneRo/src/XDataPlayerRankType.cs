/*
 * Display for one rank type: the rank type, a rank-name sprite, a medal texture, star textures and
 * a score label, bound by type name on Awake.
 */
using UnityEngine;

public class XDataPlayerRankType : MonoBehaviour
{
    #region SerializeField
    public PlayerRankTypeDefine rankType;                   //荣耀                                        
    public UISprite rankName;                               //段位名
    public UITexture medal;                                 //勋章
    /// <summary>
    /// The array length is set in the scene, not in code.
    /// </summary>
    public UITexture[] stars;                               //星星
    public UILabel score;                                   //积分
    #endregion

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
