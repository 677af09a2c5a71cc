/*
 * Game state for login. Its hooks are all empty, so entering or leaving it shows or hides no
 * panel.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.GameStates;

namespace selneRo.Project.UIScript
{
    public class LoginView : GameBaseState
    {
        public LoginView()
        {
        }

        public override GameState StateType
        {
            get
            {
                return GameState.login;
            }
        }

        //进入
        public override void OnEnter(GameState lastState)
        {

        }
    }
}
