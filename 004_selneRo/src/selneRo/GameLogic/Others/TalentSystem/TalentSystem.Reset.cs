using System;
using System.Collections.Generic;
using cybeZo;
using LitJson;
using UnityEngine.Events;

namespace selneRo.GameLogic.Others.TalentSystem
{
    /// <summary>Resetting a hero's talents, paid by the cost type the player picks.</summary>
    public partial class TalentSystem
    {
        public void RequestResetHeroTalent(ResetTalentCostType costType, int heroID, List<int> talents)
        {
            JsonData body = HallRequest.NewBody();
            body["costType"] = (int)costType;
            body["heroID"] = heroID;
            body["talents"] = ToJsonArray(talents);
            HallRequest.Send(MSG_RESET_TALENT, body);
        }
    }
}
