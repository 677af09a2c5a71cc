namespace selneRo.Project.Assets.Scripts.UIInterface
{
    /// <summary>
    /// A charactor's main action states as the action-change events carry them (actionStatus);
    /// the same values as ACTION_STATUS.
    /// </summary>
    public static class CharMainStateDefine
    {
        public const int EACTORMAINSTATUS_IDLE = (int)ACTION_STATUS.IDLE;
        public const int EACTORMAINSTATUS_ATTACK = (int)ACTION_STATUS.ATTACK;
    }
}
