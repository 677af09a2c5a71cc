using UnityEngine;

namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// A battle tip (the CommonBattleTips events): its text, where "#id#" stands for a battle
    /// prop's name, and the colour it is shown in.
    /// </summary>
    public class CommonBattleTipsParam
    {
        public string content;
        public Color color = Color.white;
    }
}
