/*
 * Empty MonoBehaviour in the UIScript namespace; it declares no members, so it adds no behaviour.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.GameLogic.GameHallLogic.SelectHero;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;


namespace selneRo.Project.UIScript
{
    public class BanPickVoice : MonoBehaviour
    {
    }
}
