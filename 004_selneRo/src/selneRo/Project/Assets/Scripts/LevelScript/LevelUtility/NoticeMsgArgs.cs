using System;

namespace selneRo.Project.Assets.Scripts.LevelScript.LevelUtility
{
    /// <summary>
    /// A notice message of the battle: its id in the notice table (10029 ends the tutorial battle).
    /// </summary>
    public class NoticeMsgArgs : EventArgs
    {
        public int Id;
    }
}
