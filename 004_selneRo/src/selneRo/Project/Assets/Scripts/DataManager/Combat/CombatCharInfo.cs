using selneRo.Project.Assets.Scripts.DataManager.Char;

namespace selneRo.Project.Assets.Scripts.DataManager.Combat
{
    /// <summary>
    /// One player of a battle as the combat server lists it: who they are, their icons and the
    /// hero they brought.
    /// </summary>
    public class CombatCharInfo
    {
        public int charId = 0;
        public string charName = string.Empty;
        public int ServerID = 0;
        public int CharIcon = 0;
        public int CharRank = 0;
        public int CountryID = 0;
        public int HeadFrame = 0;
        public int corpsIconID = 0;
        public int corpsServerID = 0;
        public string corpsName = string.Empty;
        public CharHeroData combatHero = null;

        public void setCharInfo(int id, string name)
        {
            charId = id;
            charName = name;
        }

        public void setHeroInfo(CharHeroData hero)
        {
            combatHero = hero;
        }
    }
}
