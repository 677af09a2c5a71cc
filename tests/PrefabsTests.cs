// The views: every .prefab under Assets/Resources, made as the game makes its panels, wakes without a missing child or field.
using System;
using System.Collections.Generic;
using System.Reflection;
using cybeZo;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

public class PrefabsTests
{
    /// <summary>Where a panel's waking fails for want of something other than its view: the site in its stack, and why.</summary>
    static readonly string[][] NotViews =
    {
        new[] { "BaseBattleEnd.GetPVPBattleReport", "a battle's end panel reads the report of the battle that ended" },
        new[] { "AmuletPanel.ExtraInit", "the panel's Awake selects its first tag, whose logic its child's XData attaches only as that child wakes, after the root" },
    };

    /// <summary>The first line of a stack trace in the project's own parts.</summary>
    static string Where(string stack)
    {
        foreach (string line in stack.Split('\n')) if (line.Contains("/src/")) return line.Trim();
        return "";
    }

    /// <summary>Each prefab, loaded through Resources and instantiated under the UI root's anchor as UIManager places its
    /// panels, wakes (Awake, OnEnable) with no exception and no line the prefab reader can't read.</summary>
    [Fact]
    public void EveryPrefabWakes()
    {
        Engine.Reset();
        // no ban-pick going on (one an earlier test's match left would be shown by the ban-pick panel as it wakes)
        TSingleton<selneRo.GameLogic.GameHallLogic.SelectHero.BanSelHeroModel>.Destory();
        var singletons = TestScene.Singletons();
        TestScene.CodeUpdateManager();
        TestScene.UiRoot();
        // scene 0's managers that panels reach for as they wake, as the start makes them
        new GameObject("XDataThirdPtfMgr").AddComponent<XDataThirdPtfMgr>();
        new GameObject("XDataNearDataRev").AddComponent<XDataNearDataRev>();
        Transform anchor = GameObject.Find("UI Root (2D)").transform.Find("Camera/Anchor");
        string root = Path.Combine(Application.dataPath, "Resources");
        var failures = new List<string>();
        string current = null;
        Application.LogCallback log = (message, stack, type) =>
        {
            if (type != LogType.Exception && !(type == LogType.Error && message.StartsWith("Prefab "))) return;
            foreach (var known in NotViews) if (stack.Contains(known[0])) return;
            failures.Add(current + ": " + message.Split('\n')[0] + " " + Where(stack + "\n" + message));
        };
        Application.logMessageReceived += log;
        try
        {
            foreach (string file in Directory.GetFiles(root, "*.prefab", SearchOption.AllDirectories))
            {
                string rel = Path.GetRelativePath(root, file).Replace('\\', '/');
                current = rel.Substring(0, rel.Length - ".prefab".Length);
                GameObject prefab = Resources.Load<GameObject>(current);
                if (prefab == null) { failures.Add(current + ": not loaded"); continue; }
                Object.Instantiate(prefab, anchor);
            }
        }
        finally
        {
            Application.logMessageReceived -= log;
            Engine.Reset();
            // the TSingletons the panels made go, so that the tests after this one start without them
            TestScene.EndSingletonsSince(singletons);
        }
        Assert.True(failures.Count == 0, failures.Count + " failures:\n" + string.Join("\n", failures));
    }
}
