namespace selneRo.GameLogic.Others.InscriptionSystem
{
    /// <summary>
    /// What a gem polish is paid with, by the price code sent to the server.
    /// </summary>
    public enum PolishType
    {
        Coin = 1,
        Shenbi = 2,
        Crystal = 3,
    }
}
