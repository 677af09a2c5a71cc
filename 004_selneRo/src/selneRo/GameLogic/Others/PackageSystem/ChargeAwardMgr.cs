using cybeZo;
using LitJson;

namespace selneRo.GameLogic.Others.PackageSystem
{
    /// <summary>First-charge and accumulated-charge awards: what may be claimed and what was.</summary>
    public class ChargeAwardMgr
    {
        public const int MSG_CHARGE_AWARD_STATE = 5601;
        public const int MSG_GET_CHARGE_AWARD = 5602;

        public TSimpleNotifier<bool> ChargeAwardCanGet = new TSimpleNotifier<bool>();
        public bool IsFirstChargeGet;
        public bool IsAccumulateChargeGet;

        public ChargeAwardMgr()
        {
            HallRequest.Listen(MSG_CHARGE_AWARD_STATE, OnChargeAwardState);
            HallRequest.Listen(MSG_GET_CHARGE_AWARD, OnChargeAwardState);
        }

        public void Clear()
        {
            HallRequest.Unlisten(MSG_CHARGE_AWARD_STATE, OnChargeAwardState);
            HallRequest.Unlisten(MSG_GET_CHARGE_AWARD, OnChargeAwardState);
        }

        public void RequestGetChargeAward(int chargeAwardID)
        {
            JsonData body = HallRequest.NewBody();
            body["ID"] = chargeAwardID;
            HallRequest.Send(MSG_GET_CHARGE_AWARD, body);
        }

        public void OnChargeAwardState(JsonData data)
        {
            if (HallRequest.GetInt(data, "result") != 0)
                return;
            IsFirstChargeGet = HallRequest.GetBool(data, "firstGot", IsFirstChargeGet);
            IsAccumulateChargeGet = HallRequest.GetBool(data, "accumulateGot", IsAccumulateChargeGet);
            ChargeAwardCanGet.Value = HallRequest.GetBool(data, "canGet");
        }
    }
}
