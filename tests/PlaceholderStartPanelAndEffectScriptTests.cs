/*
 * Tests drive placeholder components, the start screen's offline-profile check, floating damage
 * numbers and two timed effect scripts through the test engine. The constructor gives each test
 * its own temporary folder through UNITY_PERSISTENT_PATH, resets the engine, clears the
 * CodeUpdateManager singleton and sets the platform to Android. Dispose resets the engine, clears
 * the variable and deletes the folder. Helpers read the manager's private completion flag, write
 * an offline profile into that folder and PlayerPrefs, and load the start scene to reach its
 * panel. Each test then runs frames and asserts on component state or the loaded scene's name.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using cybeZo;
using PlayerUIManager;
using selneRo.Project.Assets.Scripts.DataManager;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;

/// <summary>Jobs of parts 005 and 007 (placeholders, start panel, HUD numbers, effect scripts) and the NGUI stand-in they run on.</summary>
public class PlaceholderStartPanelAndEffectScriptTests : IDisposable
{
    /// <summary>
    /// A temporary folder unique to this test instance, made unique by a GUID, so profiles written
    /// by one test are never read by another.
    /// </summary>
    readonly string m_persistent;

    public PlaceholderStartPanelAndEffectScriptTests()
    {
        m_persistent = Path.Combine(Path.GetTempPath(), "p57-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_PATH", m_persistent);
        Engine.Reset();
        // Each test that needs one builds its own scene 0, with a first CodeUpdateManager.
        typeof(SingletonMonoBehavior<CodeUpdateManager>).GetProperty("Instance").SetValue(null, null);
        // Android is the default platform here; the profile test without a CRC switches to
        // LinuxPlayer to get the desktop case.
        Application.platform = RuntimePlatform.Android;
    }

    public void Dispose()
    {
        Engine.Reset();
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_PATH", null);
        // The folder exists only if a test wrote a profile; a missing or locked folder throws an
        // IOException, which is ignored so that cleanup can't fail a test.
        try { Directory.Delete(m_persistent, true); } catch (IOException) { }
    }

    static bool HasComponentNamed(GameObject go, string typeName)
    {
        // Null entries are skipped, and components are matched by type name because the bound type
        // is only compared by its name here.
        return go.GetComponents<MonoBehaviour>().Any(c => c != null && c.GetType().Name == typeName);
    }

    static bool Loaded(CodeUpdateManager mgr)
    {
        // The private completed flag is read by reflection; the first test polls it for up to 120
        // frames before it checks the queued bind.
        return (bool)typeof(CodeUpdateManager).GetField("completed", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mgr);
    }

    [Fact]
    public void PlaceholderAwakeBindsItsTwinFromTheLogicAssembly()
    {
        var mgr = new GameObject("CodeUpdateManager").AddComponent<CodeUpdateManager>();
        // Woken before the logic assembly is loaded: the bind is queued and applied after loading.
        var early = new GameObject("early").AddComponent<XDataDontDestoryedOnLoad>();
        Assert.True(Engine.RunUntil(() => Loaded(mgr), 120));
        Assert.True(HasComponentNamed(early.gameObject, "DontDestoryedOnLoad"));

        // Woken after loading: bound at once, and only one twin per object.
        var late = new GameObject("late").AddComponent<XDataDontDestoryedOnLoad>();
        Assert.True(HasComponentNamed(late.gameObject, "DontDestoryedOnLoad"));
        // Binding again on an object that already has its twin must add nothing; the Single
        // assertion fails if a second component appears.
        SingletonMonoBehavior<CodeUpdateManager>.Instance.bind("XDataDontDestoryedOnLoad", late.gameObject);
        Assert.Single(late.GetComponents<MonoBehaviour>(), c => c.GetType().Name == "DontDestoryedOnLoad");
    }

    /// <summary>The start screen, as the offline menu's return loads it (its scene holds the panel).</summary>
    static StartModePanel LoadStartScene()
    {
        Application.LoadLevel("VedioScene");
        // The panel sits two levels under the scene's root object, at VedioScene/StartModePanel.
        return GameObject.Find("VedioScene").transform.Find("VedioScene/StartModePanel").GetComponent<StartModePanel>();
    }

    static void WriteOfflineProfile(string bits, string crc)
    {
        string folder = Application.persistentDataPath + "/ServerConfigFiles";
        Directory.CreateDirectory(folder);
        File.WriteAllText(folder + "/UserData", bits);
        PlayerPrefs.SetInt(GlobalDefine.OFFLINE_MODE_STATE, 1);
        PlayerPrefs.SetInt("NeedUpdates", 0);
        // A null crc writes no CRC key, which gives the case of a stored flag without a CRC.
        if (crc != null) PlayerPrefs.SetString(GlobalDefine.OFFLINE_USERDATA_CRC, crc);
    }

    [Fact]
    public void StartPanelRefusesAProfileWhoseCrcDoesNotMatchAndGoesToTheLobby()
    {
        // A CRC of "0" is asserted below not to match these bits.
        WriteOfflineProfile("01000001 01000010", "0");
        var panel = LoadStartScene();
        Assert.False(panel.CheckUserLockData());
        // A failed check deactivates the panel, and one frame later the hall scene has been
        // loaded.
        Assert.False(panel.gameObject.activeSelf);
        Engine.Frame();
        Assert.Equal("GameHallScene", Application.loadedLevelName);
    }

    [Fact]
    public void StartPanelWithoutAStoredCrcOrFlagIsOnlyDisabledOffMobileAndDesktop()
    {
        WriteOfflineProfile("01000001", null);
        Application.platform = RuntimePlatform.LinuxPlayer;
        Assert.False(LoadStartScene().CheckUserLockData());
        PlayerPrefs.DeleteKey(GlobalDefine.OFFLINE_MODE_STATE);

        // With the offline flag also removed, the panel stays active but disabled, and no hall is
        // loaded.
        var panel = LoadStartScene();
        Assert.True(panel.gameObject.activeSelf);
        Assert.False(panel.enabled);
        Assert.NotEqual("GameHallScene", Application.loadedLevelName);
    }

    // The offline menu's return goes to the start screen; with a checked offline profile its panel stays, and its
    // offline button loads the offline hall after the click sound (a second tap is refused).
    [Fact]
    public void OfflineMenuReturnsToTheStartPanelWhoseButtonsLoadTheirSceneAfterTheClickSound()
    {
        var singletons = TestScene.Singletons();
        try
        {
            // The character kept for offline play, as the game keeps it.
            TSingleton<UserData>.GetInstance().SaveUserLocalData();
            PlayerPrefs.SetInt(GlobalDefine.OFFLINE_MODE_STATE, 1);
            PlayerPrefs.SetInt("NeedUpdates", 0);
            PlayerPrefs.SetFloat("LanguageType", 3);
            TestScene.Hall();
            OffLineMenuPanel menu = UIManager.Instance.GetPanel<OffLineMenuPanel>(UIPrefabManager.UIDefine["OffLineMenuPanel"], true);
            Engine.Run(1);
            menu.transform.Find("Buttons/Return").gameObject.SendMessage("OnClick");
            Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "VedioScene", 60));
            StartModePanel panel = UnityEngine.Object.FindObjectOfType<StartModePanel>();
            Assert.True(panel.enabled);
            Assert.Equal("Offline", panel.offLineLabel.text);
            Engine.Frame();

            panel.OffLineGo.SendMessage("OnClick");
            // The login tap comes before the first load has started and must be refused.
            panel.LoginGo.SendMessage("OnClick");
            Engine.Run(5);
            // After 5 frames the click sound still delays the load; it then completes within 30
            // frames, and 30 more frames show that the refused tap loaded nothing afterwards.
            Assert.NotEqual("OffLineHallScene", Application.loadedLevelName);
            Assert.True(Engine.RunUntil(() => Application.loadedLevelName == "OffLineHallScene", 30));
            Engine.Run(30);
            Assert.Equal("OffLineHallScene", Application.loadedLevelName);
            Assert.Empty(Engine.Exceptions);
        }
        finally
        {
            // The offline hall's systems and its first-entry flag go with the test.
            TestScene.EndSingletonsSince(singletons);
            // This static first-entry flag outlives the scene, so it is reset for the tests that
            // follow.
            OffLineHallScene.m_bInit = false;
        }
    }

    [Fact]
    public void DamageNumbersRiseFadeAndAreReused()
    {
        // The damage text of a soldier's bar, under the soldier as HPRoot puts it when the soldier spawns.
        TestScene.CodeUpdateManager();
        GameObject bar = NGUITools.AddChild(new GameObject("Soldier"), Resources.Load<GameObject>("UIPrefab/Battle/SoliderHPBar"));
        var hud = bar.GetComponentInChildren<DamageHUDText>(true);
        GameObject go = hud.gameObject;
        Engine.Frame();

        // -12.6 is rounded to the nearest whole number and shown as "-13"; the positive 7 below
        // gets a "+" sign and shows as "+7".
        hud.Add(-12.6f, Color.red, 0f);
        UILabel first = go.GetComponentsInChildren<UILabel>().Single();
        Assert.Equal("-13", first.text);
        hud.Add(7, Color.green, 0f);
        Assert.Equal(2, go.GetComponentsInChildren<UILabel>().Length);
        Assert.Contains(go.GetComponentsInChildren<UILabel>(), l => l.text == "+7");
        Assert.True(hud.isVisible);

        // After 45 frames the first label has risen above its start and begun to fade, and after
        // 60 more it is fully transparent and the HUD reports itself invisible.
        Engine.Run(45);
        Assert.True(first.cachedTransform.localPosition.y > 0f);
        Assert.True(first.alpha < 1f);

        Engine.Run(60);
        Assert.False(hud.isVisible);
        Assert.Equal(0f, first.alpha);
        hud.Add("#120", Color.white, 0f, 0, true);
        // The count stays at two direct children, so the new text "120" reused a faded label
        // instead of adding one.
        Assert.Equal(2, go.GetComponentsInChildren<UILabel>().Count(l => l.transform.parent == go.transform));
        Assert.Contains(go.GetComponentsInChildren<UILabel>(), l => l.text == "120");
    }

    [Fact]
    public void DelayActiveShowsItsObjectAfterTheDelayAndAutoDestroyRemovesItsObject()
    {
        var go = new GameObject("fx");
        go.SetActive(false);
        var delay = go.AddComponent<DelayActive>();
        delay.DelayTime = 0.5f;
        var dead = go.AddComponent<AutoDestroyObject>();
        dead.DeadTime = 1f;
        go.SetActive(true);
        // Enabling the object lets DelayActive switch it off again at once.
        Assert.False(go.activeSelf);

        Engine.Run(10);
        Assert.False(go.activeSelf);
        // Once the delay has passed, the object is active and DelayActive has disabled itself.
        Assert.True(Engine.RunUntil(() => go.activeSelf, 10));
        Assert.False(delay.enabled);

        // Unity's overloaded equality makes a destroyed object compare equal to null, so this
        // waits for AutoDestroyObject to remove the object.
        Assert.True(Engine.RunUntil(() => go == null, 40));
    }
}
