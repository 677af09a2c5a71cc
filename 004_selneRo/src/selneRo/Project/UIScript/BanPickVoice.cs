using UnityEngine;
using xGame.Utility;
using xGame.Events;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using xGame.GameLogic.GameHallLogic.SelectHero;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;

using CoClass;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// Empty behaviour kept for scene references.
    /// </summary>
    public class BanPickVoice : MonoBehaviour
    {
    }
}
