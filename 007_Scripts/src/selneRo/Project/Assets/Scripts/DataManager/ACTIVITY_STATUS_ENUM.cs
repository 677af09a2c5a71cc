/*
 * Activity states; CLOSED is -1, so default(ACTIVITY_STATUS_ENUM) equals UNSTART, value 0.
 */
namespace selneRo.Project.Assets.Scripts.DataManager
{
    public enum ACTIVITY_STATUS_ENUM
    {
        ACT_STATE_CLOSED = -1,         // 已经关闭，不可用
        ACT_STATE_UNSTART = 0,          // 未开始(时间还没到)
        ACT_STATE_ING = 1,              // 进行中
        ACT_STATE_END = 2,              // 已经结束，「可以播放结算界面了」
    }
}
