// Tests of the jobs of parts 001_part, 003_galvaTra and 006_evvaRa: sound, effects, animation keys, characters,
// skills, triggers, RC4 and the device queries through the Java-bridge stand-in.
using System;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Xunit;
using cybeZo;
using cybeZo.Generic.DataComponet;
using evvaRa.Animation;
using evvaRa.Skill;
using evvaRa.SkillEffect;
using evvaRa.TriggerEvent;
using galvaTra.Audio;
using galvaTra.DataComponet;
using galvaTra.FX;
using galvaTra.GameObjectController.AnimationController;
using galvaTra.GameObjectController.EventController;
using galvaTra.TriggerEvent;
using selneRo.Project.Assets.Scripts.RemoteScript;
using CharactorData = evvaRa.Charactor.CharactorData;
using CharactorDataHelper = evvaRa.Charactor.CharactorDataHelper;

/// <summary>
/// Drives the game's sound, effect, animation-key, character, skill, trigger, RC4 and device code
/// through their public calls, then checks what they leave behind: audio source state, effect actor
/// states and resource paths, transform positions, fields parsed from XML records, fired trigger
/// actions, round-tripped bytes and the recorded bridge calls. Most tests start with Engine.Reset,
/// and several destroy a singleton first, so each builds its controllers fresh instead of
/// inheriting them from an earlier test. Records are written inline and turned into XmlNodes by
/// Node before they reach the loaders.
/// </summary>
public class AudioEffectsSkillsAndDeviceTests
{
    /// <summary>
    /// Parses a one-element XML string and returns its root element, the form the InitFromXML and
    /// LoadFromXML calls below take; malformed text makes XmlDocument.LoadXml throw an
    /// XmlException.
    /// </summary>
    static XmlNode Node(string xml)
    {
        var doc = new XmlDocument();
        doc.LoadXml(xml);
        return doc.DocumentElement;
    }

    /// <summary>A fresh AudioController over scene 0's "SoundController" object, as the start makes it.</summary>
    static AudioSource[] NewAudio()
    {
        // The order matters: reset, destroy any earlier controller, build the sound object, and
        // only then create the controller, so it is created after that object exists; the tests
        // index the returned sources as 0 for background music and 2 for one-shot sounds.
        Engine.Reset();
        TSingleton<AudioController>.Destory();
        GameObject go = Program.SoundController(null);
        TSingleton<AudioController>.GetInstance();
        return go.GetComponents<AudioSource>();
    }

    [Fact]
    public void Audio_PlaysBackgroundMusicAndOneShotSounds()
    {
        AudioSource[] sources = NewAudio();
        AudioController audio = TSingleton<AudioController>.GetInstance();

        // Background id 1001 is expected on source 0, looping, with the clip "Hall" at volume 0.8,
        // compared to three decimals.
        audio.PlayBackSound(1001);
        Assert.True(sources[0].isPlaying);
        Assert.True(sources[0].loop);
        Assert.Equal("Hall", sources[0].clip.name);
        Assert.Equal(0.8f, sources[0].volume, 3);

        // A one-shot sound goes to source 2 and HasAudio reports it, while an id never played,
        // 9999, reports false.
        audio.PlayAudio(1122);
        Assert.True(audio.HasAudio(1122));
        Assert.True(sources[2].isPlaying);
        Assert.False(audio.HasAudio(9999));

        // Stopping the background id stops source 0 only; the one-shot 1122 still counts as
        // present.
        audio.StopAudioSound(1001);
        Assert.False(sources[0].isPlaying);
        Assert.True(audio.HasAudio(1122));
    }

    /// <summary>
    /// Only targetTrans is set on the pooled FXParam; the skin test sets skinId itself after
    /// calling this.
    /// </summary>
    static FXParam Param(Transform target)
    {
        FXParam param = TPoolClass<FXParam>.AutoCreate();
        param.targetTrans = target;
        return param;
    }

    [Fact]
    public void Effects_PlayUntilTheirTimeRunsOutAndComeBackFromThePool()
    {
        Engine.Reset();
        TSingleton<FXController>.Destory();
        // With BEAUTIFUL quality and a particle cap of 10, effect 10001 takes the Hit_Hd resource
        // and reports 1000 as its play time, while Update takes seconds: the actor is still alive
        // after 0.5 and stopped after a further 0.6, 1.1 in all.
        QualityManager.GetInstance().QualitySetter = EffectQuality.BEAUTIFUL;
        QualityManager.GetInstance().FirstLevelParticle = 10;
        FXController fx = FXController.GetInstance();
        var hero = new GameObject("Hero");

        float playTime = 0f;
        FXActor actor = fx.PlayEffect(10001, Param(hero.transform), ref playTime);
        Assert.NotNull(actor);
        Assert.Equal(1000f, playTime);
        Assert.Equal("Effect/Common/Hit_Hd", actor.m_strRes);
        Assert.Equal(FXActor.EFXState.FX_ACTOR_STATE_ALIVE, actor.State);
        Assert.Contains(actor, fx.GetActiveFX());

        fx.Update(0.5f);
        Assert.Equal(FXActor.EFXState.FX_ACTOR_STATE_ALIVE, actor.State);
        fx.Update(0.6f);
        Assert.Equal(FXActor.EFXState.FX_ACTOR_STATE_STOP, actor.State);
        Assert.Empty(fx.GetActiveFX());

        // The stopped actor is handed out again; a second one at the same time is a clone.
        FXActor again = fx.PlayEffect(10001, Param(hero.transform), ref playTime);
        FXActor second = fx.PlayEffect(10001, Param(hero.transform), ref playTime);
        Assert.Same(actor, again);
        Assert.NotSame(actor, second);
        Assert.Equal(actor.m_strRes, second.m_strRes);

        // A looping effect (PlayTime -1) outlives any update until it is removed.
        FXActor loop = fx.PlayEffect(10002, Param(hero.transform), ref playTime);
        Assert.Equal(-1f, playTime);
        Assert.Equal("Effect/Common/Aura", loop.m_strRes);
        fx.Update(100f);
        Assert.Equal(FXActor.EFXState.FX_ACTOR_STATE_ALIVE, loop.State);
        // RemoveLoopEffect puts the looping actor into STOP at once, without waiting for an
        // update.
        fx.RemoveLoopEffect(loop);
        Assert.Equal(FXActor.EFXState.FX_ACTOR_STATE_STOP, loop.State);
    }

    [Fact]
    public void Effects_AreRefusedOverTheQualityCapAndTakeTheSkinPath()
    {
        Engine.Reset();
        TSingleton<FXController>.Destory();
        // SIMPLE quality with a cap of 2: at screenCount 3, above the cap, PlayEffect returns
        // null; at 2, equal to the cap, it plays and takes the low resource Hit_Low.
        QualityManager.GetInstance().QualitySetter = EffectQuality.SIMPLE;
        QualityManager.GetInstance().FirstLevelParticle = 2;
        FXController fx = FXController.GetInstance();
        var hero = new GameObject("Hero");
        float playTime = 0f;

        fx.screenCount = 3;
        Assert.Null(fx.PlayEffect(10001, Param(hero.transform), ref playTime));
        fx.screenCount = 2;
        FXActor low = fx.PlayEffect(10001, Param(hero.transform), ref playTime);
        Assert.Equal("Effect/Common/Hit_Low", low.m_strRes);

        // screenCount goes back to 0 so the cap cannot refuse the skinned effect; with skinId
        // 1203, effect 12001 resolves under Effect/Hero/1203/, and FxDataManager gives sound 1131
        // for that skin but 1122 for skin 0.
        fx.screenCount = 0;
        FXParam skin = Param(hero.transform);
        skin.skinId = 1203;
        FXActor skinned = fx.PlayEffect(12001, skin, ref playTime);
        Assert.Equal("Effect/Hero/1203/1203_SkillHit", skinned.m_strRes);
        Assert.Equal(1131, evvaRa.FX.FxDataManager.GetInstance().GetFxSoundId(12001, 1203));
        Assert.Equal(1122, evvaRa.FX.FxDataManager.GetInstance().GetFxSoundId(12001, 0));
    }

    [Fact]
    public void Animation_KeyEventPlaysItsSoundAtItsPercent()
    {
        AudioSource[] sources = NewAudio();
        var go = new GameObject("Hero");
        // The object stays inactive while the animation, clip, key data and controller are added,
        // and is activated only once the controller's KeyData holds the key set.
        go.SetActive(false);
        var anim = go.AddComponent<Animation>();
        var clip = new AnimationClip();
        clip.name = "attack";
        clip.length = 1f;
        anim.AddClip(clip, "attack");
        var keys = ScriptableObject.CreateInstance<AnimationKeyData>();
        keys.ResetAnimation(clip, true);
        // One audio key at 0.5 of a one-second clip, carrying sound 1122; AddKey must report
        // AddKeySuccess.
        Assert.Equal(AnimationKeyDefine.AddKeyErrorType.AddKeySuccess, keys.AddKey(0.5f, AnimationKeyDefine.KeyType.AnimKeyAudio, 1122));
        var controller = go.AddComponent<BasicAnimationController>();
        controller.KeyData.Add(keys);
        go.SetActive(true);

        var keyEvents = new GenericAnimationKeyEventController();
        // The key-event controller's Context is the hero object; the test then expects the audio
        // key to have played sound 1122 once the key fires.
        keyEvents.Context = go;
        var fired = new List<float>();
        controller.RegisterKeyEvent("attack", info => fired.Add(info.KeyPercent));

        controller.Play("attack");
        // Run(5) is expected to stop short of the 0.5 mark and a further Run(15) to pass it; the
        // listener then holds KeyPercent 0.5 exactly once.
        Engine.Run(5);
        Assert.Empty(fired);
        Assert.False(TSingleton<AudioController>.GetInstance().HasAudio(1122));
        Engine.Run(15);
        Assert.Equal(new List<float> { 0.5f }, fired);
        Assert.True(TSingleton<AudioController>.GetInstance().HasAudio(1122));
    }

    /// <summary>
    /// Minimal character: the constructor sets InstanceID and Update only counts calls; the other
    /// overrides do nothing, and CompareTo calls every pair equal.
    /// </summary>
    class Hero : galvaTra.Charactor.Charactor
    {
        public int Updates;
        public Hero(CharactorData data, GameObject go, int id) : base(data, go) { InstanceID = id; }
        public override void Update(float fTime, float fElapseTime) { Updates++; }
        public override void FixUpdate(float fTime, float fElapseTime) { }
        public override bool OnAddToSecne(object[] paramters) { return true; }
        public override void OnRemoveFromScene(object[] paramters) { }
        public override int CompareTo(object obj) { return 0; }
        public override void Reset() { }
    }

    [Fact]
    public void Characters_AreTrackedMovedAndKeepTheirAttributeData()
    {
        Engine.Reset();
        var data = new CharactorData(101);
        // Scale 120 comes out as 1.2, so it is divided by 100, while EffectScale stays the integer
        // 150; AttackDistance fills AttackRange.
        Assert.True(CharactorDataHelper.InitFromXML(data, Node("<RECORD ID=\"101\" Name=\"Archer\" Scale=\"120\" AttackDistance=\"3.5\" EffectScale=\"150\"/>")));
        Assert.Equal("Archer", data.Name);
        Assert.Equal(1.2f, data.Scale, 3);
        Assert.Equal(3.5f, data.AttackRange, 3);
        Assert.Equal(150, data.EffectScale);
        // A unit's move animation rate is a percentage; a record without one plays it at the normal rate.
        var unitData = new evvaRa.Charactor.ConcreteCharactor.DynamicCharactor.DynamicCharactorData(101);
        Assert.True(evvaRa.Charactor.ConcreteCharactor.DynamicCharactor.DataHelper.InitFromXML(unitData, Node("<RECORD ID=\"101\" Name=\"Archer\"/>")));
        // The record has no MoveAnimRate attribute, so the rate is 1.
        Assert.Equal(1f, unitData.MoveAnimRate, 3);

        var manager = new galvaTra.Charactor.CharactorManager<Hero>();
        var go = new GameObject("Archer");
        var hero = new Hero(data, go, 7);
        Assert.True(manager.AddCharactor(hero));
        // A second character with InstanceID 7 is refused, and the first one stays registered, as
        // FindCharactor(7) shows.
        Assert.False(manager.AddCharactor(new Hero(data, new GameObject("Twin"), 7)));
        Assert.Same(hero, manager.FindCharactor(7));

        hero.SetVelocity(new Vector3(1f, 0f, 0f));
        // Velocity (1,0,0) over UpdateMove(2) moves x from 0 to 2; RotateMove with a 90-degree yaw
        // sets the y angle to 90, compared to one decimal.
        hero.UpdateMove(2f);
        Assert.Equal(2f, go.transform.position.x, 3);
        hero.RotateMove(Quaternion.Euler(0f, 90f, 0f));
        Assert.Equal(90f, go.transform.eulerAngles.y, 1);

        // RemoveCharactor does not take effect at once: the hero is still found until the
        // manager's next Update, which drops it without calling its Update, so Updates stays 0.
        manager.RemoveCharactor(7);
        Assert.Same(hero, manager.FindCharactor(7));
        manager.Update(0f, 0.1f);
        Assert.Null(manager.FindCharactor(7));
        Assert.Equal(0, hero.Updates);

        // Attribute value: base 1000, +10% of base and +50, capped at 1100.
        RangedDecoratedData hp = RangedDecoratedData.AutoCreate(1000, 0, 1100, null);
        // Trace: a 10 percent base-rate bonus on 1000 gives 1000 + 100 = 1100, exactly the cap.
        // With Max raised to 2000, adding 50 gives 1150, so the rate bonus still counts once the
        // cap no longer clamps it.
        hp.AddDecorator(DataCompentHelper.CreatDataComponet((int)AttributeModifierData.MODIFIER_MODIFY_TYPE.BASIC_VALUE_RAT, 10));
        Assert.Equal(1100, hp.CurrentValue);
        hp.Max = 2000;
        hp.AddDecorator(DataCompentHelper.CreatDataComponet((int)AttributeModifierData.MODIFIER_MODIFY_TYPE.ADD_VALUE, 50));
        Assert.Equal(1150, hp.CurrentValue);
    }

    [Fact]
    public void Skills_LoadModelLevelAndEffectFromXml()
    {
        var model = new SkillModel(3001);
        // OperationType 3 maps to ESTSP_DIR, ReleaseSE to Sound, and IsStop 0 to CanStopMove
        // false.
        Assert.True(model.LoadFromXML(Node("<RECORD ID=\"3001\" MaxLevel=\"4\" OperationType=\"3\" ReleaseSE=\"1131\" IsStop=\"0\"/>")));
        Assert.Equal(4, model.MaxLevel);
        Assert.Equal(SkillModelDefine.ESkillTargetSelectType.ESTSP_DIR, model.TargetSelectType);
        Assert.Equal(1131, model.Sound);
        Assert.False(model.CanStopMove);

        var level = new SkillLevel(3001, 2);
        // A record without an ID is refused. In the full record ChantTime 1500 becomes 1.5,
        // GuideEffect is split on '|', and Effect2 "0" is left out, so the count is 2 and index 1
        // gives 5003.
        Assert.False(level.LoadFromXML(Node("<RECORD CD=\"8\"/>")));
        Assert.True(level.LoadFromXML(Node("<RECORD ID=\"300102\" CD=\"8\" ChantTime=\"1500\" GuideEffect=\"101|102\" Effect1=\"5001\" Effect2=\"0\" Effect3=\"5003\"/>")));
        Assert.Equal(8, level.CDTime);
        Assert.Equal(1.5f, level.ChantTime, 3);
        Assert.Equal(new List<int> { 101, 102 }, level.ReleaseSkillEffect);
        int effect;
        Assert.Equal(2, level.SkillEffectCount);
        Assert.True(level.GetSkillEffect(1, out effect));
        Assert.Equal(5003, effect);

        var skillEffect = new SkillEffectData(5001);
        // TargetFX is split on '|' into AttackedEffects, TargetSound fills AttackedSound, and
        // EffectDelay stays 200 as DelayTime.
        Assert.True(skillEffect.LoadFromXML(Node("<RECORD ID=\"5001\" TargetFX=\"10001|10002\" TargetCriticalFX=\"10001\" TargetBuffFX=\"10002\" TargetSound=\"1131\" EffectDelay=\"200\"/>")));
        Assert.Equal(new List<int> { 10001, 10002 }, skillEffect.AttackedEffects);
        Assert.Equal(1131, skillEffect.AttackedSound);
        Assert.Equal(200, skillEffect.DelayTime);
    }

    /// <summary>A trigger on a GameObject that fires on damage events; the damage is the event's extra value.</summary>
    class DamageTrigger : AbstructEventTrigger<GameObject>, IEventTriggerConditionProcesser<GameObject>, IEventTriggerActionProcesser<GameObject>
    {
        /// <summary>
        /// ActionParam of each action this trigger executes, in the order they ran.
        /// </summary>
        public readonly List<int> Actions = new List<int>();
        public DamageTrigger(TriggerData data) : base(data) { }
        /// <summary>
        /// The damage travels in a DamageArgs to the base _OnEvent; the Process methods cast it
        /// back, so any other EventArgs type would throw InvalidCastException.
        /// </summary>
        public void OnDamage(int damage) { _OnEvent(this, new DamageArgs { Damage = damage }); }
        protected override void _OnSetContext(GameObject context) { }
        protected override void _OnRemoveContext(GameObject context) { }
        protected override void _Reset() { }
        /// <summary>
        /// This object handles only InvokeSkillEffect actions and Damage events; for any other type
        /// null is returned.
        /// </summary>
        protected override IEventTriggerActionProcesser<GameObject> _GetActionProcesser(TriggerDefine.TriggerActionType actionType)
        {
            return actionType == TriggerDefine.TriggerActionType.TriggerAction_InvokeSkillEffect ? this : null;
        }
        protected override IEventTriggerConditionProcesser<GameObject> _GetConditionProcesser(TriggerDefine.TriggerEvent eventType)
        {
            return eventType == TriggerDefine.TriggerEvent.TriggerEvent_Damage ? this : null;
        }
        public bool Process(GameObject context, TriggerConditionData data, object sender, EventArgs arg)
        {
            int damage = ((DamageArgs)arg).Damage;
            // Greater means strictly damage > TargetValue; every other compare type is taken as
            // strictly less-than, so 150 passes 501's pair of bounds while 50 fails one and 600
            // the other.
            return data.CompareType == TriggerDefine.TriggerConditionCompareType.TriggerCondCmp_Greater ? damage > data.TargetValue : damage < data.TargetValue;
        }
        public bool Process(GameObject context, TriggerDefine.TriggerEvent eventType, TriggerAction action, object sender, EventArgs arg)
        {
            // Records the parameter and reports the action as handled.
            Actions.Add(action.ActionParam);
            return true;
        }
    }

    class DamageArgs : EventArgs { public int Damage; }

    /// <summary>
    /// 501 has a LastedTime and 502 is marked Infinite; the test below checks that 501 no longer
    /// reacts after 6 seconds of updates and that 502 still does after 1000.
    /// </summary>
    const string Triggers =
        "<Triggers>" +
        "<Trigger ID=\"501\" TriggerEvent=\"3\" LastedTime=\"5\" DestroyType=\"1\">" +
        "<ConditionsGroup OpType=\"0\"><Condition OpType=\"0\">" +
        "<Data SourceType=\"12\" TargetType=\"0\" TargetValue=\"100\" CompareType=\"1\"/>" +
        "<Data SourceType=\"12\" TargetType=\"0\" TargetValue=\"500\" CompareType=\"3\"/>" +
        "</Condition></ConditionsGroup>" +
        "<Actions><Action ActionType=\"1\" Param=\"9001\"/></Actions>" +
        "</Trigger>" +
        "<Trigger ID=\"502\" TriggerEvent=\"3\" Infinite=\"1\" DestroyType=\"0\">" +
        "<ConditionsGroup OpType=\"1\"><Condition OpType=\"1\">" +
        "<Data TargetValue=\"100\" CompareType=\"1\"/><Data TargetValue=\"10\" CompareType=\"3\"/>" +
        "</Condition></ConditionsGroup>" +
        "<Actions><Action ActionType=\"1\" Param=\"9002\"/></Actions>" +
        "</Trigger>" +
        "</Triggers>";

    [Fact]
    public void Triggers_FireTheirActionsWhenTheirConditionsHold()
    {
        var table = ScriptableObject.CreateInstance<TriggerDataObject>();
        // The whole string goes through one TextAsset, and both Trigger elements are loaded.
        Assert.True(table.LoadFromXML(new TextAsset(Triggers)));
        Assert.Equal(2, table.DataCount);

        // 501: damage in (100, 500), once, for 5 seconds.
        var once = new DamageTrigger(table.GetData(501));
        // Damage before Start is ignored; after Start, 50 and 600 fall outside the bounds, and 150
        // fires 9001 once, after which the trigger is Deactive and fires no more.
        once.OnDamage(150);
        Assert.Empty(once.Actions);
        Assert.True(once.Start());
        once.OnDamage(50);
        once.OnDamage(600);
        Assert.Empty(once.Actions);
        once.OnDamage(150);
        Assert.Equal(new List<int> { 9001 }, once.Actions);
        Assert.Equal(EventTriggerLogicDefine.EventTriggerState.EventTrigger_Deactive, once.State);

        var timed = new DamageTrigger(table.GetData(501));
        timed.Start();
        // Six seconds of updates pass the 5-second LastedTime, so a damage that fired the other
        // instance is now ignored.
        timed.Update(6f);
        timed.OnDamage(150);
        Assert.Empty(timed.Actions);

        // 502: damage over 100 or under 10, again and again, without a time limit.
        var always = new DamageTrigger(table.GetData(502));
        always.Start();
        always.Update(1000f);
        // 5 is under 10 and 200 over 100, so each fires; 50 meets neither, which leaves two 9002
        // entries and the trigger still Active.
        always.OnDamage(5);
        always.OnDamage(50);
        always.OnDamage(200);
        Assert.Equal(new List<int> { 9002, 9002 }, always.Actions);
        Assert.Equal(EventTriggerLogicDefine.EventTriggerState.EventTirgger_Active, always.State);
    }

    [Fact]
    public void Rc4_EncryptThenDecryptGivesTheDataBack()
    {
        byte[] data = System.Text.Encoding.UTF8.GetBytes("battle record 0123456789");
        // EncryptEx must change the bytes, DecryptEx must restore them, and a second EncryptEx of
        // the same input must give the same output, so no state carries over between calls.
        byte[] secret = RC4Crypt.RC4.EncryptEx(data);
        Assert.NotEqual(data, secret);
        Assert.Equal(data, RC4Crypt.RC4.DecryptEx(secret));
        Assert.Equal(secret, RC4Crypt.RC4.EncryptEx(data));

        // The clone keeps data unchanged for comparison, since FastEncrypt and FastDecrypt work in
        // place over the given length and must match EncryptEx's bytes.
        byte[] buffer = (byte[])data.Clone();
        RC4Crypt.RC4.FastEncrypt(buffer, buffer.Length);
        Assert.Equal(secret, buffer);
        RC4Crypt.RC4.FastDecrypt(buffer, buffer.Length);
        Assert.Equal(data, buffer);
    }

    [Fact]
    public void Device_QueriesAndSystemServicesGoThroughTheJavaBridge()
    {
        Engine.Reset();
        // After the reset the platform is expected to be Android; the values asserted below are
        // those this setup returns for each query.
        Assert.Equal(RuntimePlatform.Android, Application.platform);

        Assert.Equal(100, Device.GetCpuMaxFre());
        Assert.Equal(0, Device.GetRomTotleMemSize());
        Assert.Equal(1000, DeviceScore.Instance.estimateRank());
        Assert.False(QRCoder.OpenQRCoder());
        Assert.Equal(0, SBEngineMgr.StartSBEngine());
        Assert.False(SysServer.RequestGetLocation());
        SysServer.SetLocalNotification("daily reward", 12, 0, 0, SysServer.RepeatType.RT_EveryDay);
        // The location string "31,121" is read back as latitude 31 and longitude 121.
        SysServer.setLocationInfo("31,121");
        Assert.Equal(31, SysServer.getLatitude());
        Assert.Equal(121, SysServer.getLongitude());

        // AndroidJavaObject.Calls records each bridge call by class and method name; these asserts
        // check that four of the calls above went through it.
        Assert.Contains("com.dw.Unity.DeviceMgr.GetMaxCpuFreq", AndroidJavaObject.Calls);
        Assert.Contains("com.dw.Unity.SysServerMgr.openQRCoder", AndroidJavaObject.Calls);
        Assert.Contains("com.dw.Unity.SBEngineMgr.StartSBEngine", AndroidJavaObject.Calls);
        Assert.Contains("com.dw.Unity.SysServerMgr.setLocalNotification", AndroidJavaObject.Calls);
    }
}
