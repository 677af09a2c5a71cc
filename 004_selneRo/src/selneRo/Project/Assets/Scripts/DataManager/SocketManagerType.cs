namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// The three connections RemoteManager keeps; sent with the disconnect events. The screens
    /// spell each one several ways.
    /// </summary>
    public enum SocketManagerType
    {
        SOCKET_PUBLISH,
        SOCKET_GAME,
        SOCKET_COMBAT,

        PlatForm = SOCKET_PUBLISH,
        Game = SOCKET_GAME,
        eMonitor = SOCKET_GAME,
        COMBAT = SOCKET_COMBAT,
        Combat = SOCKET_COMBAT,
        CombatServer = SOCKET_COMBAT,
        eCombat = SOCKET_COMBAT,
    }
}
