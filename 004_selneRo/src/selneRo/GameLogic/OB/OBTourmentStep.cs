namespace selneRo.GameLogic.OB
{
    /// <summary>
    /// A stage of a tournament and whether it is over.
    /// </summary>
    public class OBTourmentStep
    {
        public string m_strStep = string.Empty;
        public bool m_bFinish;
    }
}
