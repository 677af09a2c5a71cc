using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.GameLogic.Others.RecruitTaskSystem
{
    public partial class RecruitTaskData
    {
        /// <summary>Where the entry's button goes.</summary>
        public ButtonJumpType buttonJumpType
        {
            get { return (ButtonJumpType)buttonJumpTypeValue; }
            set { buttonJumpTypeValue = (int)value; }
        }
    }
}
