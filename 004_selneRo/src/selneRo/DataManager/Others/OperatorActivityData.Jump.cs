using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.DataManager.Others
{
    public partial class OperatorActivityData
    {
        /// <summary>Where the entry's button goes.</summary>
        public ButtonJumpType buttonJumpType
        {
            get { return (ButtonJumpType)buttonJumpTypeValue; }
            set { buttonJumpTypeValue = (int)value; }
        }
    }
}
