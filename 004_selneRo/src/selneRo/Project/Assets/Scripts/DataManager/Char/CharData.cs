namespace selneRo.Project.Assets.Scripts.DataManager.Char
{
    /// <summary>
    /// A player head icon: its id and the sprite it shows.
    /// </summary>
    public class CharData
    {
        public int id;
        public string icon = string.Empty;
    }
}
