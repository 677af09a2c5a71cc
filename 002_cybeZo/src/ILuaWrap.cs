/// <summary>
/// Single-method contract: implementers carry out their registration in Register.
/// </summary>
public interface ILuaWrap
{
    void Register();
}
