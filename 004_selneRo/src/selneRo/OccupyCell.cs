namespace selneRo
{
    /// <summary>
    /// One cell of the fog of war map: the last frame a unit's sight lit it, whether a static client
    /// keeps it lit, its current brightness and the frame it was last faded on.
    /// </summary>
    public class OccupyCell
    {
        public ulong Frame;
        public ulong updateFrame;
        public byte cStatic;
        public float a;

        public OccupyCell(ulong frame)
        {
            Frame = frame;
        }
    }
}
