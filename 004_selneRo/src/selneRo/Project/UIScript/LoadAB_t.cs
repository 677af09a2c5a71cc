using UnityEngine;
using cybeZo;
using selneRo;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.UIScript;
using UnityEngine.SceneManagement;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// Holds a bundle name, its numeric state and the loaded AssetBundle.
    /// </summary>
    class LoadAB_t
    {
        public string name;
        public int state;
        public AssetBundle pp;
    };
}
