using System;
using cybeZo;

namespace selneRo.Project.Assets.Scripts.LevelScript.LevelUtility
{
    /// <summary>
    /// A skill channel starting (START_SKILL_CHANNEL): its channel type (ESkillChannelType) and the
    /// index of the skill being channelled.
    /// </summary>
    public class ChannelSkillParam : EventArgs, IClear
    {
        public int SkillChannelType;
        public int SkillIndex;

        public void Clear()
        {
            SkillChannelType = 0;
            SkillIndex = 0;
        }
    }
}
