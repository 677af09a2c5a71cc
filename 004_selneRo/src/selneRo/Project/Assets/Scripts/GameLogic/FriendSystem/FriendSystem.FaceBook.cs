using System;
using System.Collections.Generic;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.Project.Assets.Scripts.GameLogic.FriendSystem
{
    /// <summary>The Facebook friends the platform layer hands over (set by ThirdPtfMgr).</summary>
    public partial class FriendSystem
    {
        public Func<List<FaceBookFriendData>> RequestFBFriendListCallBack;
    }
}
