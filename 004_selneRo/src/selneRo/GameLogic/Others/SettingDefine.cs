/*
 * Names the keys under which local player settings are stored and read, each as a string constant
 * equal to its own identifier.
 */
namespace selneRo.GameLogic.Others
{
    /// <summary>
    /// Keys of the player's local settings; each key is also its PlayerPrefs name.
    /// </summary>
    public static class SettingDefine
    {
        /// <summary>
        /// Every value repeats its identifier exactly. Changing a string changes the key that
        /// readers look up, so values saved under the old key are no longer found.
        /// </summary>
        public const string ActiveProfileWarn = "ActiveProfileWarn";
        public const string AutoBuyEquip = "AutoBuyEquip";
        /// <summary>
        /// AutoBuyEquipTimes and AutoLearnSkillTimes are keys distinct from AutoBuyEquip and
        /// AutoLearnSkill, each read and written on its own.
        /// </summary>
        public const string AutoBuyEquipTimes = "AutoBuyEquipTimes";
        public const string AutoLearnSkill = "AutoLearnSkill";
        public const string AutoLearnSkillTimes = "AutoLearnSkillTimes";
        public const string AutoLockHero = "AutoLockHero";
        public const string AutoRecordVideo = "AutoRecordVideo";
        public const string CanRecordVideo = "CanRecordVideo";
        public const string ChooseInscriptionPage = "ChooseInscriptionPage";
        public const string DirectionTouch = "DirectionTouch";
        public const string DownHDCheckBox = "DownHDCheckBox";
        /// <summary>
        /// The three download-warning keys differ only by suffix, and each suffix makes a separate
        /// key.
        /// </summary>
        public const string DownloadWarn_3v3 = "DownloadWarn_3v3";
        public const string DownloadWarn_3v3Pro = "DownloadWarn_3v3Pro";
        public const string DownloadWarn_5v5 = "DownloadWarn_5v5";
        public const string EffectQuality = "EffectQuality";
        public const string ExactJoystick = "ExactJoystick";
        public const string FireHP = "FireHP";
        public const string GodGuideCount = "GodGuideCount";
        public const string HitAndRunSwitch = "HitAndRunSwitch";
        public const string IntelligentUseSkill = "IntelligentUseSkill";
        public const string IntelligentUseSkillPriorHero = "IntelligentUseSkillPriorHero";
        public const string IsGodGuide = "IsGodGuide";
        public const string LanguageType = "LanguageType";
        public const string LessHpSelectMode = "LessHpSelectMode";
        public const string LockFrame = "LockFrame";
        public const string ModelQuality = "ModelQuality";
        public const string MusicVolume = "MusicVolume";
        public const string MuteVoiceMode = "MuteVoiceMode";
        public const string NetAcceleratorSwitch = "NetAcceleratorSwitch";
        public const string OnlyWifiDownload = "OnlyWifiDownload";
        public const string ReceivePartner = "ReceivePartner";
        public const string SceneQuality = "SceneQuality";
        /// <summary>
        /// The spelling ScreenConsolutionScale is the stored key itself; correcting it would make
        /// values saved earlier unreachable.
        /// </summary>
        public const string ScreenConsolutionScale = "ScreenConsolutionScale";
        public const string SkillCancelArea = "SkillCancelArea";
        public const string SoundVolume = "SoundVolume";
        public const string VibrancySwitch = "VibrancySwitch";
        public const string ViewSensValue = "ViewSensValue";
        /// <summary>
        /// The lower-case prefs-prefixed names are keys like the rest, and their case is part of
        /// the key because string keys compare exactly.
        /// </summary>
        public const string prefs5V5EstMapTips = "prefs5V5EstMapTips";
        public const string prefs5V5MapTips = "prefs5V5MapTips";
        public const string prefsBattleTips = "prefsBattleTips";
        public const string prefsShareTime = "prefsShareTime";
    }
}
