// Faults seen when the framework and device jobs were run, each through the job's own entry point.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using cybeZo;
using cybeZo.ResourcePackage;
using evvaRa.Animation;
using galvaTra.Audio;
using galvaTra.GameObjectController.AnimationController;
using selneRo.Project.UIScript;
using UnityEngine;
using Xunit;

public class FaultsTests
{
    public FaultsTests()
    {
        Engine.Reset();
    }

    /// <summary>AssetBundleTest's loads (Load, then subscribe) each get their bundle, one after another.</summary>
    [Fact]
    public void AssetBundleLoadsAnswerEachCallerThatSubscribesAfterLoad()
    {
        string dir = Application.streamingAssetsPath;
        File.WriteAllText(dir + "/Version.xml", "<Version><Bundle key=\"faults_a3.unity3d\" version=\"1\"/></Version>");
        File.WriteAllBytes(dir + "/faults_a3.unity3d", new byte[] { 1, 2 });
        try
        {
            AssetBundleManager.Instance = null;
            new GameObject("AssetBundleManager").AddComponent<AssetBundleManager>().LoadHashtable();
            var answered = new List<AssetBundle>();
            for (int i = 0; i < 2; ++i)
            {
                AssetBundlePkg pkg = AssetBundleManager.Instance.Load("faults_a3.unity3d");
                pkg.assetBundleResponds += p => answered.Add(p.Bundle);
            }
            Engine.Run(30);
            Assert.Equal(2, answered.Count);
            Assert.DoesNotContain(null, answered);
            Assert.Empty(Engine.Exceptions);
        }
        finally
        {
            File.Delete(dir + "/Version.xml");
            File.Delete(dir + "/faults_a3.unity3d");
        }
    }

    /// <summary>The rename prompt's cost (diamonds, first change) comes from the shipped ChangeName Lua file.</summary>
    [Fact]
    public void RenameCostComesFromTheChangeNameLuaFile()
    {
        TestScene.CodeUpdateManager();
        CharInfoDataPanel panel = TestScene.View("UIPrefab/MainInterface/CharInfo/CharInfoDataPanel").GetComponent<CharInfoDataPanel>();
        MethodInfo cost = typeof(CharInfoDataPanel).GetMethod("_GetChangeNameCost", BindingFlags.Instance | BindingFlags.NonPublic);
        Assert.Equal(100, (int)cost.Invoke(panel, new object[] { 2, 0 }));
    }

    /// <summary>The start's scene 0 (as Program builds it) plays the login's background music (1001).</summary>
    [Fact]
    public void StartPlaysTheLoginMusic()
    {
        typeof(SingletonMonoBehavior<CodeUpdateManager>).GetProperty("Instance").SetValue(null, null);
        TSingleton<AudioController>.Destory();
        Program.Main(new[] { "200" });
        Assert.True(TSingleton<AudioController>.GetInstance().HasAudio(1001));
    }

    /// <summary>A one-second clip played through BasicAnimationController ends once, stops, and only its clip is
    /// there; asked for again, it plays again.</summary>
    [Fact]
    public void AnimationEndsItsClipOnceAndHasOnlyItsClips()
    {
        var go = new GameObject("Hero");
        go.SetActive(false);
        var anim = go.AddComponent<Animation>();
        var clip = new AnimationClip();
        clip.name = "attack";
        clip.length = 1f;
        anim.AddClip(clip, "attack");
        var keys = ScriptableObject.CreateInstance<AnimationKeyData>();
        keys.ResetAnimation(clip, true);
        var controller = go.AddComponent<BasicAnimationController>();
        controller.KeyData.Add(keys);
        go.SetActive(true);
        var ended = new List<string>();
        controller.RegisterKeyEndEvent("attack", name => ended.Add(name));

        controller.Play("attack");
        Engine.Run(20);
        Assert.True(anim.IsPlaying("attack"));
        Assert.Empty(ended);
        Engine.Run(20);
        Assert.Equal(new List<string> { "attack" }, ended);
        Assert.False(anim.IsPlaying("attack"));
        Assert.False(controller.HasAnimation("run"));

        // The ended clip, asked for again, plays again.
        controller.Play("attack");
        Engine.Run(2);
        Assert.True(anim.IsPlaying("attack"));
    }

    /// <summary>On the start's scene 0, a player inits voice, joins a room and leaves it, each answered once, through
    /// the voice manager on the object the voice SDK answers (the start's code, loaded as the program loads it).</summary>
    [Fact]
    public void VoiceInitJoinAndLeaveEachCallBackOnce()
    {
        typeof(SingletonMonoBehavior<CodeUpdateManager>).GetProperty("Instance").SetValue(null, null);
        Program.Main(new[] { "10" });
        MonoBehaviour voice = GameObject.Find("BluetoothManager").GetComponents<MonoBehaviour>().First(c => c.GetType().FullName == "Voice.VoiceMgr");
        Type callback = voice.GetType().Assembly.GetType("Voice.VoiceCallback");
        var calls = new List<string>();
        Func<string, Delegate> answer = name =>
        {
            Action<int, string> a = (code, data) => calls.Add(name);
            return Delegate.CreateDelegate(callback, a.Target, a.Method);
        };
        voice.GetType().GetMethod("Init").Invoke(voice, new object[] { 0, answer("init") });
        Engine.Run(60);
        voice.GetType().GetMethod("Join").Invoke(voice, new object[] { "1001", "7", answer("join") });
        Engine.Run(2);
        voice.GetType().GetMethod("Leave").Invoke(voice, new object[] { "1001", answer("leave") });
        Engine.Run(2);
        Assert.Equal(new List<string> { "init", "join", "leave" }, calls);
    }
}
