namespace selneRo.GameLogic.Others.BattleNoticeSystem
{
    /// <summary>
    /// One notice: its kind and id, the attacker and defender with the attacker's team, their kill
    /// streaks and the text.
    /// </summary>
    public class BattleNoticeContent
    {
        public BattleNoticeDefine.TypeDefine type = BattleNoticeDefine.TypeDefine.DEFAULT;
        public int noticeID;
        public BattleNoticeDefine.DefineID defineID;
        public int attackID;
        public int defendID;
        public int attackTeamID;
        public int attackSENum;
        public int defendSENum;
        public string content = string.Empty;
    }
}
