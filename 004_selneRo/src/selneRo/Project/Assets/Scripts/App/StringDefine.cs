namespace selneRo.Project.Assets.Scripts.App
{
    /// <summary>
    /// UI string ids (configs/L_*/UIString) of the honor panel's titles and labels.
    /// </summary>
    public static class StringDefine
    {
        public const int UIHonorPanel_w = 5101;
        public const int UIHonorPanel_t = 5102;
        public const int UIHonorPanel_battleValue = 5103;
        public const int UIHonorPanel_ch = 5104;
        public const int UIHonorPanel_cj = 5105;
    }
}
