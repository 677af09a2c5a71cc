using UnityEngine;
using cybeZo;
using selneRo;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.UIScript;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// Holds a bundle name, its numeric state and the loaded AssetBundle.
    /// </summary>
    class LoadAB_t
    {
        /// <summary>
        /// The values of state: a new entry waits until its bundle has loaded.
        /// </summary>
        public static class State
        {
            public const int Wait = 0;
            public const int OK = 1;
        }

        public string name;
        public int state;
        public AssetBundle pp;
    };
}
