using System;
using cybeZo;

namespace selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor
{
    /// <summary>
    /// A unit's skill went off (USING_SKILL_SUCCESS, raised with the unit as sender): the skill id.
    /// </summary>
    public class UseSkillSuccessArgs : EventArgs, IClear
    {
        public int SkillID;

        public void Clear()
        {
            SkillID = 0;
        }
    }
}
