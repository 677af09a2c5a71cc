using System.Collections.Generic;

namespace selneRo.DataManager.Others
{
    /// <summary>A weekly award step: the score it needs, its items and whether it was taken.</summary>
    public class WeekTaskAwardData
    {
        public int ID;
        public int needScore;
        public bool getState;
        public List<WeekTaskAwardItemData> AwardItem = new List<WeekTaskAwardItemData>();
    }
}
