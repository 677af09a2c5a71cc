using static evvaRa.Charactor.CharactorDataDefine;

namespace evvaRa.Charactor
{
    /// <summary>
    /// Keys of a fighter's attribute points in its dynamic data; the same ids as the EACTORDATA
    /// attributes.
    /// </summary>
    public static class APEnum
    {
        public static class EAP_ID
        {
            public const int EAP_CURHP = (int)EACTORDATA.HERO_CURR_HP;
            public const int EAP_MAXHP = (int)EACTORDATA.HERO_CURR_HP_LIMIT;
            public const int EAP_MOVESPEED = (int)EACTORDATA.HERO_CURR_MOVE_SPEED;
        }
    }
}
