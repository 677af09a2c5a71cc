using cybeZo;
using selneRo.GameLogic.Others;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using Xunit;

/// <summary>
/// Settings job of the logic assembly: what the Setting screens save through
/// SystemSettingManager is read back by the next session and by the battle options.
/// </summary>
public class SystemSettingManagerTests
{
    [Fact]
    public void SettingsAreSavedAndReadBack()
    {
        SystemSettingManager settings = TSingleton<SystemSettingManager>.GetInstance();
        settings.SaveSetting(SettingDefine.MusicVolume, 0.25f);
        settings.SaveSetting(SettingDefine.AutoBuyEquip, 1f);
        settings.SaveSetting(SettingDefine.DownHDCheckBox, true.ToString());

        // A new session reads what the last one stored.
        TSingleton<SystemSettingManager>.Destory();
        settings = TSingleton<SystemSettingManager>.GetInstance();
        settings.ReadSetting();
        Assert.Equal(0.25f, settings.GetSettingValue(SettingDefine.MusicVolume));
        bool hd = false;
        Assert.True(settings.GetSystemSettingParam(SettingDefine.DownHDCheckBox).ToBool(ref hd));
        Assert.True(hd);

        // The battle reads the options SystemDefaultSetting takes from the settings.
        DefaultSettingDefine.SystemDefaultSetting();
        Assert.True(DefaultSettingDefine.IsAutoBuyEquip);

        // A key never saved is a default param, which MessageDownPanel treats as a first show.
        Assert.Equal(new SystemSettingParam(), settings.GetSystemSettingParam("NeverSavedKey"));
    }
}
