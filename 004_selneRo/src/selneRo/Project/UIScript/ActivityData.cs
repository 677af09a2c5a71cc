namespace selneRo.Project.UIScript
{
    /// <summary>A news entry of the activity page.</summary>
    public class ActivityData
    {
        public string Title = string.Empty;
        public string Content = string.Empty;
    }
}
