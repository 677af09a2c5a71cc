/*
 * Rank entry data. It holds the player's rank position, one page object for each ranking kind
 * (honor, god mode, ladder), the avatar texture and an animation delay, and binds by type name on
 * Awake.
 */
using UnityEngine;

/// <summary>
/// 玩家荣耀排位-天梯-上帝模式
/// </summary>
public class XDataPlayerRankItem : MonoBehaviour
{
    #region SerializeField

    public PlayerRankPositionDefine rankPosition;                   //玩家段位
    public GameObject honorRankType;                                //荣耀排位页
    public GameObject godRankType;                                  //上帝模式页
    public GameObject ladderRankType;                               //天梯排位页
    public UITexture playerIcon;                                    //玩家头像
    /// <summary>
    /// This is zero unless the scene stores another value.
    /// </summary>
    public float animataionDelayTime = 0.0f;                        //延迟播放时长,主要是屏幕效果原因,假设1秒要分个时间点,
                                                                    // 一个动画先结束 倒计时后玩家排名通过倒计时逐一显示,达到倒计时到1的效果
    
    #endregion

    void Awake()
    {
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind(this.GetType().Name, this.gameObject);
    }
}
