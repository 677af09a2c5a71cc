namespace selneRo.Project.Assets.Scripts.GameLogic.GameStates.SocialStates
{
    /// <summary>
    /// The social screen's page, passed with the eSocialState_Enter event.
    /// </summary>
    public enum SocialStateType
    {
    }
}
