namespace selneRo.Project.Assets.Scripts.DataManager.CharactorData
{
    /// <summary>
    /// Kinds of a hero's named animations: CAT_SHOW is its show pose, CAT_SHOW_1 the one it plays
    /// as a winner. The number is the AnimType column of configs/CharactorAnimationData.
    /// </summary>
    public enum CharactorAnimType
    {
        CAT_SHOW = 1,
        CAT_SHOW_1 = 2,
    }
}
