namespace selneRo.GameLogic.Others
{
    /// <summary>
    /// UI string ids (configs/L_*/UIString) of the surrender vote panels.
    /// </summary>
    public enum EXStringDefine
    {
        ENTER_CAPITY = 5111,
        ENTER_CAPITY1 = 5112,
        CAPITY_NOTIFY = 5113,
    }
}
