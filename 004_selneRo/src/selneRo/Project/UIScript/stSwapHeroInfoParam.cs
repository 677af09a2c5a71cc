namespace selneRo.Project.UIScript
{
    /// <summary>
    /// A hero-swap message between two players of the hero selection (ENUM_SwapType in swapType).
    /// </summary>
    public struct stSwapHeroInfoParam
    {
        public int applyCharID;
        public int dealCharID;
        public int swapType;
    }
}
