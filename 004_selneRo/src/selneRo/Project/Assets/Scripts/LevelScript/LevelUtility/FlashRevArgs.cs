using System;

namespace selneRo.Project.Assets.Scripts.LevelScript.LevelUtility
{
    /// <summary>
    /// A unit whose battle item (hero) row is to flash: its instance.
    /// </summary>
    public class FlashRevArgs : EventArgs
    {
        public int intanceid;
    }
}
