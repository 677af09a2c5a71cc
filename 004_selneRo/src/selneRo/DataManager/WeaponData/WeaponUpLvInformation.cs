namespace selneRo.DataManager.WeaponData
{
    /// <summary>The server's answer to a weapon rebuild.</summary>
    public class WeaponUpLvInformation
    {
        public int weaponModeId;
        public int attributeId;
        public string Name = string.Empty;
    }
}
