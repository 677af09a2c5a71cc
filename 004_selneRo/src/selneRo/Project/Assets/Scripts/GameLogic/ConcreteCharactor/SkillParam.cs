using System.Collections.Generic;
using UnityEngine;
using cybeZo;

namespace selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor
{
    /// <summary>
    /// Where and at whom a skill is released: the caster, its position, the targets and the
    /// target point.
    /// </summary>
    public class SkillParam : TPoolClass<SkillParam>
    {
        public DynamicCharactor raiser = null;
        public Vector3 loc = Vector3.zero;
        public Vector3 Targetloc = Vector3.zero;
        public List<DynamicCharactor> listTarget = new List<DynamicCharactor>();
    }
}
