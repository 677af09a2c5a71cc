using System;
using selneRo.Project.Assets.Scripts.GameStates;
using XDesignerFramework._2D;
using XDesignerFramework.Charactor._2D;
using selneRo.Project.UI;
using selneRo.Project.GameData.ControllerDataPackage;
using selneRo.UiBase;
using selneRo.UnityEx;
using selneRo.Project.Environment.BackgroundEvent;
using selneRo.Project.Environment.Controller;
using selneRo.Data;
namespace selneRo.Project.UIScript
{
    public class TalentPanelJumpMgr : cybeZo.TSingleton<TalentPanelJumpMgr>, IDisposable
    {
        /// <summary>
        /// Initialized to GameState.City, so leaving a jump returns to the city screen until a
        /// caller assigns another state.
        /// </summary>
        public GameState QuitJumpState = GameState.City;
        public TalentPanelJumpMgr()
        {
        }
        

        /// <summary>
        /// Has an empty body and releases nothing.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
