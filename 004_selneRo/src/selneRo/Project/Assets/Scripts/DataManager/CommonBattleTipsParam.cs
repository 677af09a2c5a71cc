using UnityEngine;

namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// A battle tip the server sends for the tips bar: its text ('#'-separated parts) and colour.
    /// </summary>
    public class CommonBattleTipsParam
    {
        public string content;
        public Color color;
    }
}
