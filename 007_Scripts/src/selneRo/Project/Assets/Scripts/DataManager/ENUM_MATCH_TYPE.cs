/*
 * Numbers match types 50 and 51, and bag types outside battle 0 and 3.
 */
namespace selneRo.Project.Assets.Scripts.DataManager
{
    public enum MatchType
    {
        WCA =50,
        FPL =51,
    }

    public enum BAG_TYPE_OUTOF_BATTLE
    {
        HERO_BAG = 0,
        CHAR_BAG = 3,
    }
}
