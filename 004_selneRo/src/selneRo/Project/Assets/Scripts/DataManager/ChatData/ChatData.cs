namespace selneRo.Project.Assets.Scripts.DataManager.ChatData
{
    /// <summary>
    /// One line of chat as a chat row shows it: the entry's ID and its text.
    /// </summary>
    public class ChatData
    {
        public int ID;
        public string Content = string.Empty;
    }
}
