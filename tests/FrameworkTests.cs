// Tests of part 002_cybeZo's jobs: pools, state machines, events, compression, the update-file
// parser, FS.Init, the asset-bundle table, Lua and CodeUpdateManager binding.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using cybeZo;
using cybeZo.TFSM;
using cybeZo.Unilua;
using galvaTra.MemCache.GameObjectCachePool;
using UnityEngine;
using Xunit;

public class FrameworkTests
{
    /// <summary>
    /// xUnit creates a new instance of the class for each test, so this constructor runs
    /// Engine.Reset before every test.
    /// </summary>
    public FrameworkTests()
    {
        Engine.Reset();
    }

    /// <summary>
    /// Counts references by hand and zeroes value in Clear, so the pool tests can see when an
    /// object was cleared and how many references a pool added.
    /// </summary>
    class PooledItem : IClear, IRefCount
    {
        public int value;
        public int refs;
        public void Clear() { value = 0; }
        public void AddRef() { ++refs; }
        public void ReleaseRef() { --refs; }
        public int CountRef() { return refs; }
    }

    [Fact]
    public void UsedPoolRecyclesEverythingHandedOutAndReusesItCleared()
    {
        PooledItem a = TUsedPoolClass<PooledItem>.AutoCreate();
        PooledItem b = TUsedPoolClass<PooledItem>.AutoCreate();
        a.value = 5;

        // RecycleSelf returns the two objects handed out since the last recycle; a second call
        // finds none and returns 0.
        Assert.Equal(2, TUsedPoolClass<PooledItem>.RecycleSelf());
        Assert.Equal(0, TUsedPoolClass<PooledItem>.RecycleSelf());

        // A plain TPoolClass AutoCreate must return one of the two recycled objects, and a's value
        // must be 0 whichever one comes back.
        PooledItem c = TPoolClass<PooledItem>.AutoCreate();
        Assert.True(c == a || c == b);
        Assert.Equal(0, a.value);
    }

    [Fact]
    public void RefPoolMarksEachHandedOutObjectTaken()
    {
        PooledItem a = TRefPoolClass<PooledItem>.AutoCreate();
        // A new PooledItem starts with 0 refs, so a count of 1 means the ref pool called AddRef
        // once when handing it out.
        Assert.Equal(1, a.CountRef());
    }

    [Fact]
    public void GameObjectCacheHandsOutPooledInstancesAndTakesThemBack()
    {
        // The cache manager is a singleton, so the finally block destroys it to keep its cache out
        // of later tests.
        GameObjectCacheMgr mgr = TSingleton<GameObjectCacheMgr>.GetInstance();
        try
        {
            mgr.Init();
            GameObject prefab = new GameObject("Prefab");
            // The prefab is stored under the path key; GetObject with that key must hand out
            // instances, not the prefab itself.
            mgr.SetObject("Test/Prefab", prefab);

            // With true as the last argument, the instance must come back active and at the given
            // position (1,2,3).
            GameObject first = mgr.GetObject("Test/Prefab", new Vector3(1, 2, 3), true) as GameObject;
            GameObject second = mgr.GetObject("Test/Prefab", Vector3.zero, true) as GameObject;
            Assert.NotNull(first);
            Assert.NotNull(second);
            Assert.NotSame(prefab, first);
            Assert.NotSame(first, second);
            Assert.True(first.activeInHierarchy);
            Assert.Equal(new Vector3(1, 2, 3), first.transform.position);

            // RecycleObject deactivates the instance, and the next GetObject for the same key
            // returns that same object.
            mgr.RecycleObject(first);
            Assert.False(first.activeInHierarchy);
            Assert.Same(first, mgr.GetObject("Test/Prefab", Vector3.zero, true));
        }
        finally
        {
            TSingleton<GameObjectCacheMgr>.Destory();
        }
    }

    /// <summary>
    /// Always allows a plain interrupt and never a forced one, and counts its OnEnter calls. OnExit
    /// refuses while allowExit is false, and Update returns the state's Index.
    /// </summary>
    class TestState : TState<string>
    {
        public int Index { get; set; }
        public bool allowExit = true;
        public string context;
        public int entered;
        public bool CanInterrupt(int iTargetIndex) { return true; }
        public bool CanForceInterrupt(int iTargetIndex) { return false; }
        public bool TryChange() { return true; }
        public bool OnEnter() { ++entered; return true; }
        public bool OnExit() { return allowExit; }
        public int Update(float fElapseTime) { return Index; }
        public void FixedUpdate(float fElapseTime) { }
        public void SetContext(string ctx) { context = ctx; }
        public void Reset() { }
        public void Dispose(bool bDisposing) { }
    }

    [Fact]
    public void StateMachineChangesStatesAndTellsListeners()
    {
        FSMGroup<string> group = new FSMGroup<string>();
        TFStateMachine<string> fsm = new TFStateMachine<string>();
        TestState idle = new TestState();
        TestState run = new TestState();
        fsm.AddState(1, idle);
        fsm.AddState(2, run);
        // A second state under index 2 is refused, so run stays the state at 2.
        Assert.False(fsm.AddState(2, new TestState()));
        group.AddFSM(0, fsm);
        // The group's context reaches the states: run.context must read "hero" later.
        group.SetContext("hero");

        List<string> changes = new List<string>();
        // The listener gets the current index, then the previous one, so after changing to 1 and
        // then to 2 the last entry reads "2<1".
        group.AddStateChangeListener(0, (cur, last) => changes.Add(cur + "<" + last));

        Assert.True(group.ChangeState(0, 1, false));
        Assert.True(group.ChangeState(0, 2, false));
        Assert.Equal(2, group.CurrentStateIndex(0));
        Assert.Equal(1, group.PrevStateIndex(0));
        Assert.Equal("2<1", changes.Last());
        Assert.Equal("hero", run.context);
        // TestState.Update returns its Index, so fsm.Update giving 2 shows that AddState set run's
        // Index to 2.
        Assert.Equal(2, fsm.Update(0.1f));

        // A state that refuses to exit keeps the machine where it is, even when forced.
        run.allowExit = false;
        // A forced change to 1 still fails because run.OnExit returns false. Changing to 2, the
        // current state, also fails and does not enter run again: entered stays 1.
        Assert.False(group.ChangeState(0, 1, true));
        Assert.Equal(2, group.CurrentStateIndex(0));
        Assert.False(group.ChangeState(0, 2, true));
        Assert.Equal(1, run.entered);
    }

    [Fact]
    public void EventRouterRaisesToMatchingHandlersOnly()
    {
        // The router is a shared singleton, so the event name is unique to this test and the
        // router is disposed at the end.
        EventRouter router = Singleton<EventRouter>.GetInstance();
        List<int> got = new List<int>();
        Action<int> onInt = v => got.Add(v);
        router.AddListener<int>("Part002.Event", onInt);
        router.AddListener<string>("Part002.Event", s => got.Add(-1));

        router.RaiseEvent<int>("Part002.Event", 7);
        router.RaiseEvent<string>("Part002.Event", "ignored");
        router.RemoveListener<int>("Part002.Event", onInt);
        router.RaiseEvent<int>("Part002.Event", 8);

        // Only 7 may reach got: the string raise must add nothing, and the raise of 8 after
        // RemoveListener must add nothing.
        Assert.Equal(new[] { 7 }, got);
        router.Dispose();
    }

    [Fact]
    public void DispatcherAndNotifiersReachTheirListeners()
    {
        // Only the sender "me" must be recorded: the raise with the string key "3" and the raise
        // after RemoveListener both miss the handler.
        TEventDispatcher<string> dispatcher = new TEventDispatcher<string>();
        List<object> raisers = new List<object>();
        EventHandler<EventArgs> handler = (s, e) => raisers.Add(s);
        dispatcher.AddListener(3, handler);
        dispatcher.RaiseEvent(3, "me", EventArgs.Empty);
        dispatcher.RaiseEvent("3", "not me", EventArgs.Empty);
        dispatcher.RemoveListener(3, handler);
        dispatcher.RaiseEvent(3, "gone", EventArgs.Empty);
        Assert.Equal(new object[] { "me" }, raisers);

        SimpleNotifier simple = new SimpleNotifier(4);
        List<string> seen = new List<string>();
        // AddListener must call the listener at once with the start value 4 and previous 0;
        // setting 9 twice must notify only once, as "9<4".
        simple.AddListener((int cur, int last) => seen.Add(cur + "<" + last));
        simple.ValueInt = 9;
        simple.ValueInt = 9;
        Assert.Equal(new[] { "4<0", "9<4" }, seen);

        TSimpleNotifier<bool> typed = new TSimpleNotifier<bool>(true);
        List<string> typedSeen = new List<string>();
        UnityEngine.Events.UnityAction<bool, bool> listener = (cur, last) => typedSeen.Add(cur + "<" + last);
        // The typed notifier also calls the listener on AddListener, giving "True<False". Setting
        // false adds "False<True", and after RemoveListener setting true adds nothing.
        typed.AddListener(listener);
        typed.Value = false;
        typed.RemoveListener(listener);
        typed.Value = true;
        Assert.Equal(new[] { "True<False", "False<True" }, typedSeen);
    }

    [Fact]
    public void ZlibCompressesAndUncompressesThroughZip()
    {
        byte[] source = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("zip round trip ", 200)));
        byte[] packed = new byte[source.Length];
        // The output buffer is the size of the input, and compress returns the packed length; 200
        // repeats of one phrase must shrink to a quarter of the input or less.
        int packedLen = zip.compress(source, source.Length, packed, packed.Length);
        Assert.InRange(packedLen, 1, source.Length / 4);

        byte[] back = new byte[source.Length];
        // uncompress returns the unpacked length, which must equal the source length exactly.
        Assert.Equal(source.Length, zip.uncompress(packed, packedLen, back, back.Length));
        Assert.Equal(source, back);

        // Bad data and too small an output both fail with 0.
        Assert.Equal(0, zip.uncompress(source, 64, back, back.Length));
        Assert.Equal(0, zip.uncompress(packed, packedLen, new byte[10], 10));
    }

    [Fact]
    public void BZip2RoundTrips()
    {
        byte[] source = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("bzip2 data ", 300)));
        // The game's own BZip2 class (the package holds one of the same name).
        Type bzip2 = typeof(zip).Assembly.GetType("ICSharpCode.SharpZipLib.BZip2.BZip2");
        MemoryStream packed = new MemoryStream();
        // Both methods are static, so Invoke gets null as its target; Compress gets the arguments
        // (input, output, false, 9) and Decompress gets (input, output, false).
        bzip2.GetMethod("Compress").Invoke(null, new object[] { new MemoryStream(source), packed, false, 9 });
        MemoryStream back = new MemoryStream();
        bzip2.GetMethod("Decompress").Invoke(null, new object[] { new MemoryStream(packed.ToArray()), back, false });
        Assert.Equal(source, back.ToArray());
    }

    [Fact]
    public void Unc7DecodesLzmaAndPassesOtherDataThrough()
    {
        byte[] source = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("lzma packed config ", 100)));
        MemoryStream body = new MemoryStream();
        SharpCompress.Compressors.LZMA.LzmaStream encoder = new SharpCompress.Compressors.LZMA.LzmaStream(
            new SharpCompress.Compressors.LZMA.LzmaEncoderProperties(false, 1 << 22), false, body);
        encoder.Write(source, 0, source.Length);
        encoder.Close();

        // The file is laid out as the encoder's 5 property bytes, then the unpacked length as 4
        // bytes in BitConverter's byte order, then the packed body. is7Z must recognise this
        // layout, and unc7 must rebuild the source from it.
        MemoryStream file = new MemoryStream();
        file.Write(encoder.Properties, 0, 5);
        file.Write(BitConverter.GetBytes(source.Length), 0, 4);
        byte[] packed = body.ToArray();
        file.Write(packed, 0, packed.Length);

        Assert.True(FS.is7Z(file.ToArray()));
        Assert.Equal(source, FS.unc7(file.ToArray()));
        // Data not in that layout comes back from unc7 as the very same array, not a copy.
        Assert.Same(source, FS.unc7(source));
    }

    [Fact]
    public void UpdateFileParsesLinesAndFindsZippedNames()
    {
        // The text mixes \r\n and \n endings, blank lines and a "bad" line without fields; the
        // asserts expect 3 files, of which 2 need downloading.
        UpdateGroup_t group = new UpdateGroup_t("list.txt", "ui/main,ab12,1,300\r\nhero/a.zip,cd34,0,20\n\n\r\nbad\n");
        Assert.Equal(3, group.files.Count);
        Assert.Equal(2, group.NumNeedDown());
        // Find takes the name without ".zip": "hero/a" finds the hero/a.zip record, whose crc cd34
        // and length 20 come from its second and fourth fields.
        UpdateFile_t hero = group.Find("hero/a");
        Assert.Equal("cd34", hero.crc);
        Assert.Equal(20, hero.nLen);
        // ToString must give back the record's fields joined by commas, as in the source line.
        Assert.Equal("ui/main,ab12,1,300", group.Find("ui/main").ToString());

        VersionCode_t newer = new VersionCode_t();
        newer.Parse("1.2.3.10");
        VersionCode_t older = new VersionCode_t();
        older.Parse("1.2.3.9");
        Assert.True(newer.Compare(older));
        Assert.False(older.Compare(newer));
        Assert.Equal(40, newer.GetResVersion());
    }

    [Fact]
    public void FsInitReadsAppConfig()
    {
        // After FS.Init, the asserts expect IS_LitUpdate false, PLAT_DIR "Win/", debugging on, and
        // DOWNTHREAD_NUM 2 stored in PlayerPrefs.
        FS.Init();
        Assert.False(FS.IS_LitUpdate);
        Assert.Equal("Win/", FS.PLAT_DIR);
        Assert.True(DevDebug.s_EnableDebug);
        Assert.Equal(2, PlayerPrefs.GetInt("DOWNTHREAD_NUM"));
    }

    [Fact]
    public void AssetBundleTableRoundTripsAndMapsKeysToPackages()
    {
        // UI/Main sits both in the root bundle and in its child bundle, while UI/Lan is only in
        // the child.
        CAssetBundleInfo root = new CAssetBundleInfo(true);
        root.m_path = "ui.unity3d";
        root.m_assets.Add(new AssetInfo_t { m_file = "UI/Main", m_extension = ".prefab" });
        CAssetBundleInfo child = new CAssetBundleInfo(true);
        child.m_path = "ui_lan.unity3d";
        child.m_assets.Add(new AssetInfo_t { m_file = "UI/Lan", m_extension = ".prefab" });
        child.m_assets.Add(new AssetInfo_t { m_file = "UI/Main", m_extension = ".prefab" });
        root.m_children.Add(child);

        CAssetBundleInfoSet set = new CAssetBundleInfoSet();
        set.m_version = "1.0.0.1";
        set.m_assetBundleInfosInTreeStruct.Add(root);
        byte[] data = new byte[1024];
        int written = 0;
        // Write serialises the set into the buffer and advances written; Read must advance offset
        // by the same count.
        set.Write(data, ref written);

        CAssetBundleInfoSet read = new CAssetBundleInfoSet();
        int offset = 0;
        read.Read(data, ref offset);
        // CreateResourceMap runs after Read and before any lookup, and the flat
        // m_assetBundleInfosAll must hold both the root and its child.
        read.CreateResourceMap();

        Assert.Equal(written, offset);
        Assert.Equal("1.0.0.1", read.m_version);
        Assert.Equal(1, read.m_assetBundleInfosInTreeStruct.Count);
        Assert.Equal(2, read.m_assetBundleInfosAll.Count);
        Assert.Equal("ui_lan.unity3d", read.GetResourceBelongedPackerInfo("UI/Lan").m_path);
        // UI/Main, found in both bundles, must map to the root bundle ui.unity3d, and an unknown
        // key gives null.
        Assert.Equal("ui.unity3d", read.GetResourceBelongedPackerInfo("UI/Main").m_path);
        Assert.Null(read.GetResourceBelongedPackerInfo("UI/None"));
    }

    [Fact]
    public void LuaRunsThroughUniluaManager()
    {
        // The package path finds the same state with or without the ".lua" suffix, and a name with
        // no script gives null.
        selneRoLuaMgr lobby = cybeZo.UniluaManager.UniluaManager.GetInstance().GetStateFromPackage("Language/LanguageProcess");
        Assert.NotNull(lobby);
        Assert.NotNull(lobby.GetFunction("sdkLanguageProcess"));
        Assert.Same(lobby, cybeZo.UniluaManager.UniluaManager.GetInstance().GetStateFromPackage("Language/LanguageProcess.lua"));
        Assert.Null(cybeZo.UniluaManager.UniluaManager.GetInstance().GetStateFromPackage("NoSuchFile"));

        selneRoLuaMgr lua = new selneRoLuaMgr();
        lua.DoString("calls = 0 function add(a, b) calls = calls + 1 return a + b, a .. '-' .. b end limit = 7");
        // The asserts below expect add to have run once on 2 and 3: 5 at stack index 1, "2-3" at
        // index 2, and calls equal to 1.
        lua.GetGlobal("add");
        lua.PushInteger(2);
        lua.PushInteger(3);
        Assert.Equal(5, lua.ToInteger(1));
        Assert.Equal("2-3", lua.ToString(2));
        lua.Pop(1);
        lua.GetGlobal("calls");
        Assert.Equal(1, lua.ToInteger(1));
        lua.GetGlobal("limit");
        Assert.Equal(7, lua.ToInteger(1));
    }

    [Fact]
    public void CodeUpdateManagerBindsLogicTwinsByName()
    {
        bool created = CodeUpdateManager.Instance == null;
        if (created)
        {
            new GameObject("CodeUpdateManager").AddComponent<CodeUpdateManager>();
        }
        try
        {
            GameObject target = new GameObject("Target");
            // bind must add a component whose type name is AbResMgr to the target within 30
            // RunUntil steps, and binding the same name again must not add a second one.
            CodeUpdateManager.Instance.bind("XDataAbResMgr", target);

            Assert.True(Engine.RunUntil(() => target.GetComponents<Component>().Any(c => c.GetType().Name == "AbResMgr"), 30));
            CodeUpdateManager.Instance.bind("XDataAbResMgr", target);
            Assert.Equal(1, target.GetComponents<Component>().Count(c => c.GetType().Name == "AbResMgr"));
        }
        finally
        {
            // Later tests start their own scene 0 with a first CodeUpdateManager.
            if (created)
            {
                // The static Instance property is cleared by reflection, with null passed as both
                // the target and the value.
                typeof(SingletonMonoBehavior<CodeUpdateManager>).GetProperty("Instance").SetValue(null, null);
            }
        }
    }
}
