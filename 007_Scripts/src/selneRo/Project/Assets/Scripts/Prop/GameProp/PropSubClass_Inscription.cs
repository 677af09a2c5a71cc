namespace selneRo.Project.Assets.Scripts.Prop.GameProp
{
    /// <summary>
    /// None is 0 and is the default value.
    /// </summary>
    public enum PropSubClass_Inscription
    {
        None,
        Attack, //攻击
        Defend, //防御
        Renew, //回复
        Strong, //被动
        // the spellings of the 004 callers (by the tint each gives: red, blue, green, purple)
        Red = Attack, INSCRIPTIONTYPE_RED = Attack, E_SUBCLASS_ATTACK = Attack,
        Blue = Defend, INSCRIPTIONTYPE_YELLOW = Defend, E_SUBCLASS_DEFENSE = Defend,
        Green = Renew, INSCRIPTIONTYPE_BLUE = Renew, E_SUBCLASS_ASSIST = Renew,
        Purple = Strong, Pink = Strong, INSCRIPTIONTYPE_PURPLE = Strong, E_SUBCLASS_LIFE = Strong,
    }
}
