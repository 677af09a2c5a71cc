using System;
using cybeZo;

namespace selneRo.Project.Assets.Scripts.LevelScript.LevelUtility
{
    /// <summary>
    /// A skill button driven without a touch (eJoystickMoveByDir): which skill slot, what was done
    /// to it and, for the stick, the angle in degrees (0 up, clockwise).
    /// </summary>
    public class ButtonControllEvent : EventArgs, IClear
    {
        public enum ButtonControllEnum
        {
            Pressed = 0,
            Pressed_Tgt_Immediatly = 1,
            Released = 2,
            Joystick_Move = 3,
            Joystick_Up = 4,
        }

        public int SkillIndex;
        public ButtonControllEnum OperationType;
        public float Angle;

        public void Clear()
        {
            SkillIndex = 0;
            OperationType = ButtonControllEnum.Pressed;
            Angle = 0f;
        }
    }
}
