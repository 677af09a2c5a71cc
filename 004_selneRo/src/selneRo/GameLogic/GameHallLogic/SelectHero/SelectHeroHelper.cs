namespace selneRo.GameLogic.GameHallLogic.SelectHero
{
    /// <summary>
    /// Reads a player slot of the hero-choice screens from its object's name: the number at the end
    /// is the seat (from 0), and a name holding "Enemy" or "Red" is a slot of the enemy team
    /// ("Friend2" is our third seat, "Enemy0" the enemy's first).
    /// </summary>
    public static class SelectHeroHelper
    {
        public static TeamType GetUIPlayerItemTeamType(string name)
        {
            string lower = string.IsNullOrEmpty(name) ? string.Empty : name.ToLowerInvariant();
            if (lower.Contains("enemy") || lower.Contains("red"))
            {
                return TeamType.TeamType_Enemiy;
            }
            return TeamType.TeamType_Friended;
        }

        /// <summary>The seat the name ends with; 0 when it ends with no number.</summary>
        public static int GetUIPlayerItemPosition(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return 0;
            }
            int start = name.Length;
            while (start > 0 && char.IsDigit(name[start - 1]))
            {
                --start;
            }
            int seat;
            return int.TryParse(name.Substring(start), out seat) ? seat : 0;
        }
    }
}
