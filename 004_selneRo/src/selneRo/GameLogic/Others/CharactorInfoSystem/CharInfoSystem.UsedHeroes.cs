using System.Collections.Generic;
using LitJson;
using selneRo.Project.Assets.Scripts.DataManager;

namespace selneRo.GameLogic.Others.CharactorInfoSystem
{
    public partial class CharInfoSystem
    {
        partial void _ReadUsedHeroes(CharBattleInfo info, List<JsonData> heroes)
        {
            if (heroes.Count > 0)
            {
                List<UsedHeroData> list = new List<UsedHeroData>();
                foreach (JsonData h in heroes)
                {
                    UsedHeroData used = new UsedHeroData();
                    used.HeroID = HallRequest.GetInt(h, "heroID");
                    used.HeroUseTime = HallRequest.GetInt(h, "useTimes");
                    used.HeroWinTimes = HallRequest.GetInt(h, "winTimes");
                    list.Add(used);
                }
                info.SetUseHeroList(list);
            }
        }
    }
}
