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
    }
}
