using cybeZo;

namespace selneRo.Project.Assets.Scripts.LevelScript.LevelConfig
{
    /// <summary>
    /// One player's running battle figures: the gold they hold and all the gold they earned.
    /// </summary>
    public class PlayerStatics
    {
        public TSimpleNotifier<int> BattleMoney = new TSimpleNotifier<int>(0);
        public TSimpleNotifier<int> TotalGold = new TSimpleNotifier<int>(0);

        /// <summary>
        /// The gold held changed: a rise counts toward the total earned.
        /// </summary>
        public void SetBattleMoney(int money)
        {
            int gain = money - BattleMoney.Value;
            if (gain > 0)
                TotalGold.Value = TotalGold.Value + gain;
            BattleMoney.Value = money;
        }
    }
}
