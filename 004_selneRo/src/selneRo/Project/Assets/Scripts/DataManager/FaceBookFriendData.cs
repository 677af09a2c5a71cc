namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// A friend from the player's social-network account: name and picture address.
    /// </summary>
    public class FaceBookFriendData
    {
        public string Name = string.Empty;
        public string Icon = string.Empty;
    }
}
