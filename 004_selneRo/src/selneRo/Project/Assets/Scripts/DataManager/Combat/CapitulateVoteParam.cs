namespace selneRo.Project.Assets.Scripts.DataManager.Combat
{
    /// <summary>
    /// One surrender vote as the combat server reports it: whose hero voted and how.
    /// </summary>
    public class CapitulateVoteParam
    {
        public int charInstanceID;
        public bool isAgree;
    }
}
