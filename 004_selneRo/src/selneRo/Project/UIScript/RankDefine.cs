/*
 * Names the kinds of ranking lists, with None as the default value.
 */
namespace selneRo.Project.UIScript
{
    public class RankDefine
    {
        public enum RankType
        {
            None,
            Fight,
            Friend_Honor,
            Friend_Ladder,
            HonorKing,
            LadderKing,
            Corps,
        }
    }
}
