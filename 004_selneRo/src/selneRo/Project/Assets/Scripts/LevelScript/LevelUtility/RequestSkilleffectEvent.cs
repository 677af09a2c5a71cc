using System;
using cybeZo;

namespace selneRo.Project.Assets.Scripts.LevelScript.LevelUtility
{
    /// <summary>
    /// Asks for a skill effect to be shown (EVENT_SHOW_SKILLEFFECT): who raises it, on whom, from
    /// which joystick and the effect id.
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
