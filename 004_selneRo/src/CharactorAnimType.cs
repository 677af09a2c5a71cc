/// <summary>
/// Show animations of a hero.
/// </summary>
public enum CharactorAnimType
{
    CAT_SHOW = 0,
    CAT_SHOW_1 = 1,
}
