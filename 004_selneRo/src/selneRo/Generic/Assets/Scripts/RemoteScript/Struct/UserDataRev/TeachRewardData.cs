namespace selneRo.Generic.Assets.Scripts.RemoteScript.Struct.UserDataRev
{
    /// <summary>
    /// An item a tutorial step rewards.
    /// </summary>
    public class TeachRewardData
    {
        public int ItemID;
        public int ItemCount;
    }
}
