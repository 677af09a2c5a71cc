namespace selneRo.Project.Assets.Scripts.DataManager
{
    /// <summary>
    /// One map's size, a row of configs/MapInfo (ID, MapHeight).
    /// </summary>
    public struct MapInfo
    {
        public int iMapHeight;
    }
}
