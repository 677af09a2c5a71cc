namespace selneRo.GameLogic.Others.CharactorInfoSystem
{
    /// <summary>Player info enums.</summary>
    public class CharInfoDefine
    {
        /// <summary>Credit levels from the credit Lua table.</summary>
        public enum CreditLevel
        {
            Bad = 0,
            NotBad = 1,
            Good = 2,
        }
    }
}
