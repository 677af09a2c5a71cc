/// <summary>
/// One entry of a question the player sent and its answers.
/// </summary>
public class QuestionRecordParam
{
    public RecordType recordType = RecordType.Player;
    public string recordContent = string.Empty;
}
