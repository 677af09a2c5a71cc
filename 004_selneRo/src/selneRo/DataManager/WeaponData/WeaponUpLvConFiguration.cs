namespace selneRo.DataManager.WeaponData
{
    /// <summary>One rebuild step of a weapon: the attribute it reaches and its costs.</summary>
    public class WeaponUpLvConFiguration
    {
        public int WeaponModeId;
        public int Step;
        public int WeaponAttributeId;
        public int UpLvNeedCoin;
        public int UpLvNeedDiamond;
        public int UpLvNeedPatch;
    }
}
