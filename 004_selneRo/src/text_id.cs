/// <summary>
/// Ids of the UI strings (configs/L_*/UIString) the hall menu names directly.
/// </summary>
public enum text_id
{
    OK = 5,
    NET_ERROR_TIPS = 419,
    WELCOME = 5131,
    CORPS_ONLY_SENIOR = 5132,
}
