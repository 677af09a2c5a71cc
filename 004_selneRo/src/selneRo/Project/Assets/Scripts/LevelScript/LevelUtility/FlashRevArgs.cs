using System;

namespace selneRo.Project.Assets.Scripts.LevelScript.LevelUtility
{
    /// <summary>
    /// A hero's flash was used: the hero's instance id, so each portrait restarts only its own flash countdown.
    /// </summary>
    public class FlashRevArgs : EventArgs
    {
        public int intanceid;
    }
}
