using evvaRa.Charactor;

namespace selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor
{
    /// <summary>
    /// Names of a unit's attributes as the HUD reads them from its dynamic data; each is the
    /// attribute id of CharactorDataDefine.EACTORDATA.
    /// </summary>
    public class CharactorAttributeDefine
    {
        public enum ECharactorAttribute
        {
            LevelCur = CharactorDataDefine.EACTORDATA.HERO_CURR_LEVEL,
            EXPCur = CharactorDataDefine.EACTORDATA.HERO_CURR_EXP,
            HPCur = CharactorDataDefine.EACTORDATA.HERO_CURR_HP,
            HPLimitFinal = CharactorDataDefine.EACTORDATA.HERO_CURR_HP_LIMIT,
            MpCur = CharactorDataDefine.EACTORDATA.HERO_CURR_MP,
            MpStoreFinal = CharactorDataDefine.EACTORDATA.HERO_CURR_MP_LIMIT,
            XpCur = CharactorDataDefine.EACTORDATA.HERO_CURR_XP,
            XpLimitFinal = CharactorDataDefine.EACTORDATA.HERO_CURR_XP_LIMIT,
        }
    }
}
