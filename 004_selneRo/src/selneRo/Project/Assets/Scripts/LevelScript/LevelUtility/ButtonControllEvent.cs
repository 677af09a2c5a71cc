using System;

namespace selneRo.Project.Assets.Scripts.LevelScript.LevelUtility
{
    /// <summary>
    /// A skill button worked by code rather than a finger (the guide or a replay): which skill,
    /// what is done to its button, and the stick's angle in degrees (0 up, clockwise).
    /// </summary>
    public class ButtonControllEvent : EventArgs
    {
        public enum ButtonControllEnum
        {
            Pressed,
            Pressed_Tgt_Immediatly,
            Joystick_Move,
            Joystick_Up,
            Released,
        }

        public int SkillIndex;
        public ButtonControllEnum OperationType;
        public float Angle;
    }
}
