namespace selneRo.GameLogic.Others.PackageSystem
{
    /// <summary>A kings activity entry and my state on it.</summary>
    public class KingsActivityInfo
    {
        public enum State
        {
            NORMAL = 0, StateNotLife = 0,
            COMPLETE = 1,
            AWARDED = 2, StateGot = 2,
        }

        public int ID;
        public KingsActivityData data;
        public State state;
    }
}
