using evvaRa.Charactor;

namespace selneRo.GameLogic.BattleTeachSystem
{
    /// <summary>
    /// Attribute keys of a unit's dynamic data (the CharactorDataDefine.EACTORDATA numbers the
    /// combat server sends) under the names the tutorial uses.
    /// </summary>
    public static class APEnum
    {
        public static class EAP_ID
        {
            public const int EAP_CURHP = (int)CharactorDataDefine.EACTORDATA.HERO_CURR_HP;
            public const int EAP_MAXHP = (int)CharactorDataDefine.EACTORDATA.HERO_CURR_HP_LIMIT;
            public const int EAP_MOVESPEED = (int)CharactorDataDefine.EACTORDATA.HERO_CURR_MOVE_SPEED;
        }
    }
}
