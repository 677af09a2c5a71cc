namespace selneRo.Project.Assets.Scripts.Prop.GameProp
{
    /// <summary>
    /// Sub classes of inscription (gem) props, as a gem's SubClass holds them. The panels name
    /// each by colour or by use; their tints show which is which: 1 red (attack), 2 blue
    /// (defence), 3 green (assist), 4 purple (life).
    /// </summary>
    public enum PropSubClass_Inscription
    {
        None = 0,
        Red = 1, E_SUBCLASS_ATTACK = 1, INSCRIPTIONTYPE_RED = 1,
        Blue = 2, E_SUBCLASS_DEFENSE = 2, INSCRIPTIONTYPE_YELLOW = 2,
        Green = 3, E_SUBCLASS_ASSIST = 3, INSCRIPTIONTYPE_BLUE = 3,
        Purple = 4, Pink = 4, E_SUBCLASS_LIFE = 4, INSCRIPTIONTYPE_PURPLE = 4,
    }
}
