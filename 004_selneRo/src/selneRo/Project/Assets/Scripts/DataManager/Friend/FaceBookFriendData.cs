namespace selneRo.Project.Assets.Scripts.DataManager.Friend
{
    /// <summary>
    /// A Facebook friend as the sign-in service lists it: the name and the picture's address.
    /// </summary>
    public class FaceBookFriendData
    {
        public string Name = string.Empty;
        public string Icon = string.Empty;
    }
}
