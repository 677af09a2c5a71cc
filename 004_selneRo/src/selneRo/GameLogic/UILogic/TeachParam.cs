namespace selneRo.GameLogic.UILogic
{
    /// <summary>
    /// A tutorial step the player finished, reported to the server with its time.
    /// </summary>
    public struct TeachParam
    {
        public short TeachStep;
        public int CostTime;
        public int JumpOver;
    }
}
