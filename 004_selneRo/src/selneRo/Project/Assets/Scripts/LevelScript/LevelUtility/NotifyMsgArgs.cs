using System;

namespace selneRo.Project.Assets.Scripts.LevelScript.LevelUtility
{
    /// <summary>
    /// A text notice for the battle tips (NotifyMsg).
    /// </summary>
    public class NotifyMsgArgs : EventArgs
    {
        public string Msg;
    }
}
