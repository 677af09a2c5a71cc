namespace selneRo.DataManager.WeaponData
{
    /// <summary>One weapon attribute as shown: name, value, and the value of the hero's default weapon.</summary>
    public struct WeaponShowParam
    {
        public int WeaponAttributeId;
        public string AttrName;
        public float AttrValue;
        public float DefaultWeaponValue;
    }
}
