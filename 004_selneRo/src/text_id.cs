/// <summary>
/// Ids of interface texts (rows of configs/L_*/UIString) the hall shows in its own popups.
/// </summary>
public enum text_id
{
    OK = 5,
    NET_ERROR_TIPS = 419,
    WELCOME = 5901,
    CORPS_ONLY_SENIOR = 5902,
}
