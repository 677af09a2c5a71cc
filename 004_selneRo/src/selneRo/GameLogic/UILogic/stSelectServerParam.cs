namespace selneRo.GameLogic.UILogic
{
    /// <summary>
    /// Sent with Event_InHsu_SelServerOK: the server the player chose.
    /// </summary>
    public class stSelectServerParam
    {
        public int serverId;
    }
}
