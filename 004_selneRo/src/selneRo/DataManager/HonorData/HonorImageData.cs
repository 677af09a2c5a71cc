namespace selneRo.DataManager.HonorData
{
    /// <summary>The images and rank text of an honor icon id.</summary>
    public class HonorImageData
    {
        public int ID;
        public string MedalImageName = string.Empty;
        public string StarImageName = string.Empty;
        public string RankDesc = string.Empty;
    }
}
