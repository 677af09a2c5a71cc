namespace selneRo.Project.UIScript
{
    /// <summary>
    /// The kinds of recommended battle builds (each goes with a map the server names).
    /// </summary>
    public enum PrepareBattleRecomendType
    {
        None = 0,
        Rakind,
        MostHigh,
        Level,
        ErenYishis,
        HeroExchange,
        XiaoYaoYou,
        XiaoYaoCustom,
        HeroBattle,
        DanMu,
        BattleRanking,
    }
}
