namespace selneRo.DataManager.UIString
{
    /// <summary>
    /// One interface text of configs/&lt;language&gt;/UIString: its id and its content.
    /// </summary>
    public class UIStringData
    {
        public int ID;
        public string Content = string.Empty;
    }
}
