namespace selneRo.GameLogic.UILogic
{
    /// <summary>
    /// The server's answer to a tutorial step.
    /// </summary>
    public class TeachStepParam
    {
        public int teachStep;
        public int result;
    }
}
