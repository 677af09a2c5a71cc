/*
 * State object that reports mail. It keeps every base hook, and all of them do nothing.
 */
using UnityEngine;
using selneRo.Project.Assets.Scripts.GameStates;

namespace selneRo.Project.UIScript
{
    public class MailView : GameBaseState
    {
        public MailView()
        {
        }

        public override GameState StateType
        {
            get
            {
                return GameState.mail;
            }
        }
    }
}
