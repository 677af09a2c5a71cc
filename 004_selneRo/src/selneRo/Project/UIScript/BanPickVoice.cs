using UnityEngine;
using selneRo.Utility;
using selneRo.Events;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.GameLogic.GameHallLogic.SelectHero;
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
