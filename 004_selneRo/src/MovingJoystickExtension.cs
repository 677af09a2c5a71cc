/// <summary>
/// The EasyTouch stand-in's MovingJoystick carries the sending stick as a MonoBehaviour; the
/// battle code reads it as the NGUI stick that sent the move.
/// </summary>
public static class MovingJoystickExtension
{
    extension(MovingJoystick move)
    {
        public EasyJoystickNGUI joystickNGUI
        {
            get { return move.joystick as EasyJoystickNGUI; }
        }
    }
}
