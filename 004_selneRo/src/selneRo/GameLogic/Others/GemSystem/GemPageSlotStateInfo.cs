using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.GameLogic.Others.GemSystem
{
    /// <summary>Whether a gem page slot is open and, if locked, how it opens (honor or money).</summary>
    public class GemPageSlotStateInfo
    {
        public enum SlotState
        {
            Lock = 0,
            IDLE_LOCK = 1,
            Open = 2,
        }

        public enum OpenType
        {
            Other = 0,
            Honor = 1,
            Money = 2,
        }

        public SlotState state;
        public OpenType openType;
        public int honorToOpen;
        public int moneyToOpen;
        public UserData.USERDATETYPE moneyType;
    }
}
