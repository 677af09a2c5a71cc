namespace selneRo
{
    /// <summary>
    /// One cell of the fog of war: the last frame it was seen (Frame), its current brightness (a,
    /// 0 dark to 1 lit), whether a static client keeps it lit (cStatic 1) and the frame it was
    /// last faded in (updateFrame).
    /// </summary>
    public class OccupyCell
    {
        public ulong Frame;
        public float a;
        public int cStatic;
        public ulong updateFrame;

        public OccupyCell(ulong frame)
        {
            Frame = frame;
        }
    }
}
