namespace CombatSend.LoginCombatServerSend
{
    /// <summary>
    /// The combat-server login (UILogic_Combat_Login): the sign the game server gave (or the
    /// character id when joining a game to watch it) and the combat's mode.
    /// </summary>
    public class LoginCombatServerData
    {
        public int sign;
        public int combatMode;
        public byte playerMod;
        public byte networkType;
        public int platform;
        public string version;
        public long gameid;
    }
}
