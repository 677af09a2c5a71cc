using System;
using UnityEngine;

/// <summary>
/// Does Unity's part of scene 0 and no more: CodeUpdateManager wakes first (every XData* placeholder's Awake
/// uses it), then the persistent placeholders and the launcher; then the player loop runs the given number
/// of frames. Usage: start [frames]
/// </summary>
public static class Program
{
    static readonly string[] Scene0 =
    {
        "XDataThirdPtfMgr", "XDataThirdPtfCallBack_Android", "Voice.XDataVoiceMgr", "XDataNearDataRev", "XDataDontDestoryedOnLoad",
        "XDataTexturePanel",
    };

    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 300;
        // The stand-in for the game's servers (stubs/GameServer), on threads of its own, at ServerInfo.xml's addresses.
        GameServer.Server servers = GameServer.Server.Start();
        new GameObject("CodeUpdateManager").AddComponent<CodeUpdateManager>();
        foreach (var name in Scene0)
        {
            var type = typeof(CodeUpdateManager).Assembly.GetType(name);
            if (type == null)
            {
                Debug.LogError("scene 0: " + name + " is not in the build");
                continue;
            }
            // The voice manager's object is the one the voice SDK answers (VoiceMgr and YoumeHelper find it by this name).
            // The channel SDK's callback object is the one the SDK answers (GameServer.ChannelSdk finds it by this name).
            string objectName = name == "Voice.XDataVoiceMgr" ? "BluetoothManager"
                : name == "XDataThirdPtfCallBack_Android" ? GameServer.ChannelSdk.CallbackObject : name.Substring(name.LastIndexOf('.') + 1);
            new GameObject(objectName).AddComponent(type);
        }
        // The channel SDK's callback object lives across scene loads (with the keep-alive placeholder), as ThirdPtfMgr's does.
        GameObject.Find(GameServer.ChannelSdk.CallbackObject).AddComponent(typeof(CodeUpdateManager).Assembly.GetType("XDataDontDestoryedOnLoad"));
        UiRoot();
        SoundController(GameObject.Find("XDataDontDestoryedOnLoad").transform);
        LevelLoader(GameObject.Find("XDataDontDestoryedOnLoad"));
        // StartModePanel is not scene 0's: it is the start screen of VedioScene (Assets/Resources/Scenes), which the
        // offline menu's return loads; the launcher here loads GameHallScene itself.
        // Each frame takes its simulated time in real time too, so that the servers' answers come between frames as
        // they do on a device.
        var clock = System.Diagnostics.Stopwatch.StartNew();
        for (int i = 1; i <= frames; ++i)
        {
            Engine.Frame();
            int wait = (int)(i * Engine.DeltaTime * 1000 - clock.ElapsedMilliseconds);
            if (wait > 0) System.Threading.Thread.Sleep(wait);
        }
        Console.WriteLine("ran " + frames + " frames");
        // The servers close with the run, so that a later run (or test) in this process can listen on their ports.
        servers.Stop();
        return 0;
    }

    /// <summary>The scene's UI root, under whose Camera/Anchor UIManager puts every panel it loads; its NGUISize keeps it
    /// across scene loads; panels look up its UIRoot and its Camera's Camera.</summary>
    public static GameObject UiRoot()
    {
        var uiRoot = new GameObject("UI Root (2D)");
        var camera = new GameObject("Camera");
        camera.transform.parent = uiRoot.transform;
        new GameObject("Anchor").transform.parent = camera.transform;
        camera.AddComponent<Camera>();
        uiRoot.AddComponent<NGUISize>();
        uiRoot.AddComponent<UIRoot>();
        return uiRoot;
    }

    /// <summary>The LevelLoader's tick (XDataLevelLoaderDelegate), on keeper (scene 0's keep-alive object, so that it
    /// outlives scene loads): the back buttons of any later scene ask it for the scene to load (LoadingLevelConfig.loadingLevel).</summary>
    public static Component LevelLoader(GameObject keeper)
    {
        return keeper.AddComponent(typeof(CodeUpdateManager).Assembly.GetType("XDataLevelLoaderDelegate"));
    }

    /// <summary>The object tagged SoundController whose AudioSources AudioController plays on (two looping, two for
    /// effects), under keeper (scene 0 keeps it across scene loads under the DontDestoryedOnLoad object).</summary>
    public static GameObject SoundController(Transform keeper)
    {
        var sound = new GameObject("SoundController") { tag = "SoundController" };
        sound.transform.parent = keeper;
        for (int i = 0; i < 4; i++) sound.AddComponent<AudioSource>();
        return sound;
    }
}
