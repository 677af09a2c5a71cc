namespace selneRo.GameLogic.Others.CharactorInfoSystem
{
    /// <summary>Battle statistics of one kind of match (all, or the last 20).</summary>
    public class NewCharBattleInfo
    {
        public float KDA;
        public float EyeCount;
        public float MonsterCount;
        public float TowerCount;
        public int BigDragonCount;
        public int FirstBlood;
        public int TrebleKill;
        public int PenTaKill;
        /// <summary>Radar chart axes (0 to 1).</summary>
        public float Generalist;
        public float OutPut;
        public float Live;
        public float Tower;
        public float Money;
    }
}
