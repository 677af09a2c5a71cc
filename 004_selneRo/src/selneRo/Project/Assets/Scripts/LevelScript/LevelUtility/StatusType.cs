using System;

namespace selneRo.Project.Assets.Scripts.LevelScript.LevelUtility
{
    /// <summary>
    /// Bits of the local player's battle status as NotifyPlayerStatus carries them.
    /// </summary>
    [Flags]
    public enum StatusType
    {
        STATUS_CAN_USE_TOWER = 1,
    }
}
