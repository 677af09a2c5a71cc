using selneRo.GameLogic.UILogic;

namespace selneRo.Project.UIScript
{
    /// <summary>
    /// The publisher's login events, raised as UILogicEventDefine events.
    /// </summary>
    public enum PUBLIC_LOGIN_LOGIC_EVENT
    {
        EUIEvent_DoPublicLogin = UILogicEventDefine.EUILogicEvent.UILogic_Login,
    }
}
