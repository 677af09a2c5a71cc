using System;
using UnityEngine;
using cybeZo;
using selneRo.Project.Assets.Scripts.GameStates;

namespace selneRo.Project.Assets.Scripts.GameLogic
{
    /// <summary>
    /// Drives the scene switch that the back buttons ask for: they only write the scene into
    /// LoadingLevelConfig.loadingLevel (and the state into to_view); on the next tick the scene
    /// is loaded and the request cleared, and the loaded scene switches to to_view.
    /// </summary>
    public class LevelLoader : TSingleton<LevelLoader>, IDisposable
    {
        public void Update()
        {
            string level = LoadingLevelConfig.loadingLevel;
            if (string.IsNullOrEmpty(level) || Application.isLoadingLevel)
            {
                return;
            }

            LoadingLevelConfig.loadingLevel = string.Empty;
            Application.LoadLevel(level);
        }

        public void Dispose()
        {
        }
    }
}
