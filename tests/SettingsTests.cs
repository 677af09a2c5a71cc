// Tests of the settings: the Setting screens (BaseSystemSetting and its toggles/sliders, bound
// to their XData placeholders by CodeUpdateManager) save through SystemSettingManager and read back;
// the PVE quit request.
using System;
using System.IO;
using cybeZo;
using galvaTra.Audio;
using selneRo.GameLogic.Others;
using selneRo.Project.Assets.Scripts.GameLogic.GameStrategy;
using selneRo.Project.Assets.Scripts.LevelScript.LevelConfig;
using selneRo.Project.Assets.Scripts.LevelScript.LevelUtility;
using selneRo.Project.Assets.Scripts.RemoteScript;
using UnityEngine;
using Xunit;

public class SettingsTests : IDisposable
{
    private readonly string m_persistent;

    public SettingsTests()
    {
        m_persistent = Path.Combine(Path.GetTempPath(), "settings-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_PATH", m_persistent);
        Engine.Reset();
        TSingleton<SystemSettingManager>.Destory();
        TestScene.CodeUpdateManager();
    }

    public void Dispose()
    {
        Engine.Reset();
        TSingleton<SystemSettingManager>.Destory();
        TSingleton<AudioController>.Destory();
        TSingleton<LevelInfoManager>.Destory();
        TSingleton<LevelEventManager>.Destory();
        TSingleton<RemoteManager>.Destory();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_PATH", null);
        try { Directory.Delete(m_persistent, true); } catch (IOException) { }
    }

    // A setting item of the system settings page, the page opened as the program opens it.
    static T Item<T>(string name) where T : Component
    {
        return TestScene.View("UIPrefab/SettingSystemPage").transform.Find(name).GetComponent<T>();
    }

    static void Click(GameObject button)
    {
        UIEventListener.Get(button).onClick(button);
    }

    [Fact]
    public void ToggleScreenSavesOnCloseAndTheNextSessionReadsIt()
    {
        XDataBooleanSetting x = Item<XDataBooleanSetting>(SettingDefine.AutoBuyEquip);
        Assert.NotNull(x.GetComponent<BooleanSetting>());
        Assert.False(x.green.activeSelf);

        Click(x.button);
        Assert.True(x.green.activeSelf);
        x.gameObject.SetActive(false);

        // Saved on close; the battle options follow; a new session reads it from PlayerPrefs.
        Assert.True(DefaultSettingDefine.IsAutoBuyEquip);
        TSingleton<SystemSettingManager>.Destory();
        Assert.Equal(1f, TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.AutoBuyEquip));
        XDataBooleanSetting again = Item<XDataBooleanSetting>(SettingDefine.AutoBuyEquip);
        Assert.True(again.green.activeSelf);
    }

    // Anti-aliasing is stored the other way round: switched on it is saved as 0.
    [Fact]
    public void AntiAliasingToggleIsStoredInverted()
    {
        XDataBooleanSetting x = Item<XDataBooleanSetting>("AntiAliasing");
        Assert.True(x.green.activeSelf);
        Click(x.button);
        x.gameObject.SetActive(false);
        Assert.Equal(1f, TSingleton<SystemSettingManager>.GetInstance().GetSettingValue("AntiAliasing"));
        Assert.False(Item<XDataBooleanSetting>("AntiAliasing").green.activeSelf);
    }

    // The music slider sets the actor and background volume as it is dragged; the value is kept on close.
    [Fact]
    public void MusicSliderAppliesVolumeAndSavesOnClose()
    {
        TSingleton<SystemSettingManager>.GetInstance().SaveSetting(SettingDefine.MusicVolume, 0.5f);
        XDataSliderSetting x = Item<XDataSliderSetting>("Music");
        Assert.Equal(0.5f, x.slider.value);
        Assert.Equal(0.5f, TSingleton<AudioController>.GetInstance().ActorVolume);

        x.slider.value = 0.2f;
        Assert.Equal(0.2f, TSingleton<AudioController>.GetInstance().AudioVolume);
        x.gameObject.SetActive(false);
        Assert.Equal(0.2f, TSingleton<SystemSettingManager>.GetInstance().GetSettingValue(SettingDefine.MusicVolume));
    }

    // Offline (no combat connection) a PVE quit ends the battle here, lost by quitting.
    [Fact]
    public void PveQuitOfflineEndsTheBattleLostByQuitting()
    {
        TSingleton<RemoteManager>.GetInstance().OffLine = true;
        int ends = 0;
        TSingleton<LevelEventManager>.GetInstance().AddEventListener(LevelEventDefine.BATTLE_END, (s, e) => ends++);
        Assert.Null(GameStrategyPVE.GetInstance());
        GameStrategyPVE pve = new GameObject("GameController").AddComponent<GameStrategyPVE>();

        GameStrategyPVE.GetInstance().RequestQuitCombat();
        LevelInfoManager level = TSingleton<LevelInfoManager>.GetInstance();
        Assert.Equal(1, ends);
        Assert.Equal(level.EnmyTeamID, level.WinTeam.Value);
        Assert.Equal((int)BattleEndReason.QuitBattle, level.CurrentCombatReporterData.GetValue((int)CombatReportKeyDefine.CR_IS_QUIT));
        UnityEngine.Object.DestroyImmediate(pve.gameObject);
        Assert.Null(GameStrategyPVE.GetInstance());
    }
}
