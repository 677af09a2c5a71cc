using selneRo.GameLogic.UILogic;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// Login answers the login panel listens to, raised as UILogicEventDefine events.
    /// </summary>
    public enum eUIEvent
    {
        EUIEvent_PUBLICLOGIN_RS = UILogicEventDefine.EUILogicEvent.EUILogicEvent_PublicLogin,
    }
}
