using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;

namespace selneRo.Project.Assets.Scripts.LevelScript.LevelConfig
{
    /// <summary>
    /// Level events named by id; callers cast them to LevelEventDefine, so each has the value of
    /// the event it names.
    /// </summary>
    public enum LevelEventID
    {
        DEAD = LevelEventDefine.ACTOR_DEAD,
        JOYSTICK_SHOW = LevelEventDefine.JOYSTICK_SHOW,
        JOYSTICK_MOVE_END = LevelEventDefine.EVENT_JOYSTICKMOVEEND,
    }
}
