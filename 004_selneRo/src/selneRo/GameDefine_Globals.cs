namespace selneRo
{
    /// <summary>
    /// Numbers shared by the hall and the battle: owned-property ids beside UserData.USERDATETYPE,
    /// and the camps a battle team id stands for (team 3 is neither side).
    /// </summary>
    public class GameDefine_Globals
    {
        public enum OWN_PROPERTY
        {
            opAmuletExp = 12,
        }

        public enum ECampType
        {
            CAMP_TYPE_LEFT = 1,
            CAMP_TYPE_RIGHT = 2,
        }
    }
}
