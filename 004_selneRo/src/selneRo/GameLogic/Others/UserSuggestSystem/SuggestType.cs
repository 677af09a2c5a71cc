/*
 * Feedback categories, sent to the server as their int values.
 */
namespace selneRo.GameLogic.Others.UserSuggestSystem
{
    /// <summary>Kinds of feedback.</summary>
    public enum SuggestType
    {
        Suggest = 0,
        Bug = 1,
        Report = 2,
    }
}
