using System;
using cybeZo;

/// <summary>
/// A move of a joystick: which one, its angle and the skill it aims.
/// </summary>
public class JoystickMoveArgs : EventArgs, IClear
{
    public int joystickNum;
    public int joysticktype;
    public float angle;

    public void Clear()
    {
        joystickNum = 0;
        joysticktype = 0;
        angle = 0f;
    }
}
