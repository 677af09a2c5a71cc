using System;

namespace selneRo.Project.Assets.Scripts.LevelScript.LevelUtility
{
    /// <summary>
    /// A battle notice message (LevelEventDefine.NOTICE_MSG_UPDATE): the id of the notice.
    /// </summary>
    public class NoticeMsgArgs : EventArgs
    {
        public int Id;
    }
}
