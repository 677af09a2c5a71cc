namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// The app-store channel's sign-in values handed to the game server with a login or an
    /// update: the account, its tokens and whether the player is new (1 new, 0 not, 2 unknown).
    /// </summary>
    public struct stYYBUserInfoParam
    {
        public string _yyb_openId;
        public byte _yyb_type;
        public string _yyb_openkey;
        public string _yyb_pay_token;
        public int _isNewPlayer;
        public string _yyb_pf;
        public string _yyb_pfKey;
    }
}
