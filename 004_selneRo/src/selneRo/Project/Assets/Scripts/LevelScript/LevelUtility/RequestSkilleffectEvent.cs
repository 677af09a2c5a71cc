using System;
using cybeZo;

namespace selneRo.Project.Assets.Scripts.LevelScript.LevelUtility
{
    /// <summary>
    /// A request to show a skill effect (EVENT_SHOW_SKILLEFFECT): the unit raising it, its target,
    /// the control it came from and the effect's id.
    /// </summary>
    public class RequestSkilleffectEvent : EventArgs, IClear
    {
        public int RasierID;
        public int TargetActorID;
        public int OpIndex;
        public int skilleffect;

        public void Clear()
        {
            RasierID = 0;
            TargetActorID = 0;
            OpIndex = 0;
            skilleffect = 0;
        }
    }
}
