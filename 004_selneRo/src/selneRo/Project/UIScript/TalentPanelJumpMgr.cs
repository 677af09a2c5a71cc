/*
 * Holds one public game state that callers can read or overwrite; its constructor and Dispose do
 * nothing.
 */
using System;
using selneRo.Project.Assets.Scripts.GameStates;
namespace selneRo.Project.UIScript
{
    public class TalentPanelJumpMgr : cybeZo.TSingleton<TalentPanelJumpMgr>, IDisposable
    {
        /// <summary>
        /// Starts as City until a caller assigns another state.
        /// </summary>
        public GameState QuitJumpState = GameState.City;
        public TalentPanelJumpMgr()
        {
        }
        

        public void Dispose()
        {
        }
    }
}
