namespace PlayerUIManager
{
    /// <summary>
    /// Bits of the player status the server notifies while the player's data loads: each set bit is a step still pending.
    /// </summary>
    public enum STATUS
    {
        STATUS_DATA_BASIC = 1 << 0,
        STATUS_DATA_HERO = 1 << 1,
        STATUS_SELECT_HERO = 1 << 2,
        STATUS_SELECT_SKIN = 1 << 3,
        STATUS_INPUT_USERNAME = 1 << 4,
    }
}
