using System;

namespace selneRo.Project.Assets.Scripts.LevelScript.LevelUtility
{
    /// <summary>
    /// A cooldown change (COMBAT_FLASH_CD): countop 0 restarts it, 1 restarts it for a given time,
    /// -1 spends a use; time is the cooldown in seconds.
    /// </summary>
    public class TimeArgs : EventArgs
    {
        public int countop;
        public float time;
    }
}
