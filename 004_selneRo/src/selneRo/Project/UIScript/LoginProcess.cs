namespace selneRo.Project.UIScript
{
    /// <summary>
    /// The login steps in the order LoginProcessController runs them. The zero value is never
    /// run: the controller advances before starting a step.
    /// </summary>
    public enum LoginProcess
    {
        LP_NONE,
        LP_STARTLOGO,
        LP_ALVENIXSDK,
        LP_SERVERLIST,
        LP_SERVERSELECT,
        LP_GAMEUPDATE,
        LP_DYNAMICUPDATE,
        LP_GAMEACTIVE,
        LP_CREATEMASTER,
        LP_CREATENEWCOMER,
        LP_LOGINNOTICE,
        LP_LASTFINISHED,
    }
}
