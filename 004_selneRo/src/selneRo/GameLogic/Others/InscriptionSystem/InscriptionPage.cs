namespace selneRo.GameLogic.Others.InscriptionSystem
{
    /// <summary>A gem page as the older gem panels see it.</summary>
    public class InscriptionPage
    {
        public int PageID;
        public string Name = string.Empty;
        /// <summary>Gem instance id in each slot (0 when empty).</summary>
        public int[] EquipInscriptions = new int[0];
        /// <summary>A page made for league matches.</summary>
        public bool isLeague;
    }
}
