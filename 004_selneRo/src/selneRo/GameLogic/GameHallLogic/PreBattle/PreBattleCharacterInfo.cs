namespace selneRo.GameLogic.GameHallLogic.PreBattle
{
    /// <summary>
    /// A player in the prepare step before a battle: who it is, its team and whether it is ready.
    /// </summary>
    public class PreBattleCharacterInfo
    {
        public int CharacterID;
        public int ServerID;
        public int HeadID;
        public int TeamID;
        public bool IsPrepared;
    }
}
