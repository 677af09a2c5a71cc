/*
 * Captures a battle as a list of timed frames, each either a combat message or a binary snapshot
 * of the battle view, and End saves them to a file under RecordDir. PlayFile reads such a file
 * back, and Update, driven every frame by a hidden Driver object, dispatches each frame once its
 * time is reached. Snapshots are taken through m_OnSaveSnap at most once per 30 seconds and are
 * restored through m_OnLoadSnap when seeking. Record lists, purchases and downloads go to the
 * server through RemoteManager; the constructor's handlers parse the JSON answers into CRecordInfo
 * entries in m_Records, looked up by m_idx. Init must run before StartRecord.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LitJson;
using cybeZo;

namespace selneRo.Project.Assets.Scripts.OB
{
    /// <summary>
    /// Records the combat messages of a battle to a file on this device and plays such a file back
    /// in the same order and pace, with pause, speed and jumps between snapshots. Record lists,
    /// searches, purchases and downloads are asked of the game server; its answers come back
    /// through the On* methods.
    /// </summary>
    public class OBRecordSystem : TSingleton<OBRecordSystem>, IDisposable
    {
        /// <summary>
        /// Many names share one value, so CheckMode with any of them tests the same mode;
        /// StartRecord sets Record, PlayFile sets clientPlayback, and OB_Mode is never set by this
        /// class.
        /// </summary>
        public enum eRecordMode
        {
            None = 0,
            Record = 1,
            e_RecordMode = Record,
            clientPlayback = 2,
            Playback = clientPlayback,
            Play = clientPlayback,
            Replay = clientPlayback,
            REPLAY = clientPlayback,
            RecordPlayMode = clientPlayback,
            // the callers' "battle report" mode: no confirm, chat or reconnect while a record plays
            NORMAL = clientPlayback,
            Combat = clientPlayback,
            PVG = clientPlayback,
            OB_Mode = 3,
            LIVE = OB_Mode,
            FightView = OB_Mode,
        }

        /// <summary>
        /// Aliases share values, so a result compares equal under any of its names.
        /// </summary>
        public enum ePlayerResult
        {
            PlayOK = 0,
            Sucessed = PlayOK,
            success = PlayOK,
            NeedBuy = 1,
            NotFinished = 2,
            NoExist = 3,
            requestId_empty = NoExist,
            VersionError = 4,
            unsupported_version = VersionError,
            BinaryFileError = 5,
            PlayFailed = 6,
            Failed = PlayFailed,
            invalid_ip = PlayFailed,
            finish = 7,
            MasterVersionError = 8,
        }

        public enum eRecordError
        {
            Unkonw = 0,
            ER_NotInit,
            ER_Start,
            ER_Login,
            ER_DirIsNotExist,
            ER_SdCardNoPermiss,
            ER_VideoIsNotExist,
            ReadFileError,
            WriteFileError,
            VersionIncorrect,
            RecordFailTooLarge,
            RecordFailTooSmall,
        }

        public enum RecordMsg
        {
            RecordList = 4001,
            SearchRecord = 4002,
            RecordByID = 4003,
            BuyRecord = 4004,
            DownloadRecord = 4005,
        }

        public delegate void OnRecordUpdate(List<CRecordInfo> records);
        public delegate void OnGetRecord(CRecordInfo record);
        public delegate void OnRecordBuyRes(string strRecFile, eRecordBuyRes res);
        public delegate void OnPlayFrame(int msgId, string body);

        private const string FILE_HEAD = "OBREC";
        /// <summary>
        /// A frame with this id is treated as a snapshot both in the file and in playback, so
        /// combat message ids must differ from it.
        /// </summary>
        private const int SNAP_MSG = -1;
        /// <summary>
        /// A record with fewer frames than this is not saved.
        /// </summary>
        private const int MIN_FRAMES = 2;
        /// <summary>
        /// Largest serialized record that is written: 64 MiB.
        /// </summary>
        private const long MAX_BYTES = 64L * 1024 * 1024;
        /// <summary>
        /// Seconds between snapshots while recording; SeekPrev uses half of it as a margin.
        /// </summary>
        private const float SNAP_INTERVAL = 30f;
        /// <summary>
        /// Cap on the play speed, reached by doubling from 1: 1, 2, 4, 8.
        /// </summary>
        private const int MAX_SPEED = 8;

        private class Frame
        {
            /// <summary>
            /// Battle seconds at which the frame is due; Update walks frames in list order and
            /// stops at the first one not yet due, so a frame never goes out before those ahead of
            /// it.
            /// </summary>
            public float time;
            public int msgId;
            public string body;
            /// <summary>
            /// Set only for snapshot frames; body is set only for the others.
            /// </summary>
            public byte[] snap;
        }

        /// <summary>
        /// Runs the playback clock each frame.
        /// </summary>
        private class Driver : MonoBehaviour
        {
            /// <summary>
            /// The Driver lives on the GameObject made by PlayFile and destroyed by End, so this
            /// clock runs only while a record is played.
            /// </summary>
            void Update()
            {
                TSingleton<OBRecordSystem>.GetInstance().Update(Time.deltaTime);
            }
        }

        public OBGameInfo.eOBGameType m_eRecordType = OBGameInfo.eOBGameType.HightLevel;
        public OnRecordUpdate m_onRecordUpdate = null;
        public OnGetRecord m_onGetRecord = null;
        public OnRecordBuyRes m_onRecordBuyRes = null;
        public OnPlayFrame m_onPlayFrame = null;
        /// <summary>
        /// Writes the battle view's state for a snapshot; when it is unset, no snapshots are
        /// recorded and seeking has nowhere to jump.
        /// </summary>
        public Action<BinaryWriter> m_OnSaveSnap = null;
        /// <summary>
        /// Restores a snapshot written by m_OnSaveSnap; its result is not used.
        /// </summary>
        public Func<BinaryReader, bool> m_OnLoadSnap = null;
        public eRecordError RecordError = eRecordError.Unkonw;

        /// <summary>
        /// Listeners of eRecordEvent, keyed by the event's integer.
        /// </summary>
        private TEventDispatcher<object> m_Events = new TEventDispatcher<object>();
        private eRecordMode m_Mode = eRecordMode.None;
        private List<CRecordInfo> m_Records = new List<CRecordInfo>();
        private List<Frame> m_Frames = new List<Frame>();
        /// <summary>
        /// Written into each record and compared on read; a file with another version fails with
        /// VersionError.
        /// </summary>
        private string m_ClientVersion = string.Empty;
        private string m_RecordFile = string.Empty;
        /// <summary>
        /// Battle time of the last recorded message while recording, and the play position while
        /// playing.
        /// </summary>
        private float m_Time = 0f;
        /// <summary>
        /// Time of the last snapshot taken while recording.
        /// </summary>
        private float m_LastSnap = 0f;
        /// <summary>
        /// Index of the next frame Update will dispatch.
        /// </summary>
        private int m_Next = 0;
        private int m_Speed = 1;
        private bool m_bPaused = false;
        private bool m_bInit = false;
        private GameObject m_Driver = null;

        public static OBRecordSystem Instance
        {
            get { return GetInstance(); }
        }

        /// <summary>
        /// The server's answers to the record requests (lists, a record, a purchase, a download's
        /// parts) are heard from the start.
        /// </summary>
        public OBRecordSystem()
        {
            // Handlers are registered once, when the singleton is created, so answers are heard
            // even before Init.
            selneRo.Project.Assets.Scripts.RemoteScript.RemoteManager remote = TSingleton<selneRo.Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance();
            remote.RegisterHandler((int)RecordMsg.RecordList, _OnRecordList);
            remote.RegisterHandler((int)RecordMsg.SearchRecord, _OnRecordList);
            // A record fetched by id gets the next free index, m_Records.Count, so that _Find can
            // reach it; an answer without a record passes null on.
            remote.RegisterHandler((int)RecordMsg.RecordByID, data => OnGetRecordInfo(data.Keys.Contains("record") ? ReadRecord(data["record"], m_Records.Count) : null));
            remote.RegisterHandler((int)RecordMsg.BuyRecord, data => OnBuyRecord(_Long(data, "id"), (eRecordBuyRes)(int)data["result"]));
            // Each part's data arrives as Base64 text and is decoded to bytes before OnRecordData
            // appends it to the file.
            remote.RegisterHandler((int)RecordMsg.DownloadRecord, data => OnRecordData(_Long(data, "id"), Convert.FromBase64String((string)data["data"]), (int)data["progress"]));
        }

        /// <summary>
        /// {records:[{id, mode, recommend, score, cost, time, mvp, finish, teams:[{team, name, server, head,
        /// score, players:[{name, hero, sum}]}]}]}: the list shown, indexed in its order.
        /// </summary>
        private void _OnRecordList(JsonData data)
        {
            List<CRecordInfo> list = new List<CRecordInfo>();
            // A missing records key gives an empty list, which still replaces the current one.
            JsonData records = data.Keys.Contains("records") ? data["records"] : null;
            for (int i = 0; records != null && i < records.Count; ++i)
                list.Add(ReadRecord(records[i], i));
            OnRecordList(list);
        }

        /// <summary>
        /// A record as the server's lists give it (also a tournament match's, OBTourment), at that index of its list.
        /// </summary>
        public CRecordInfo ReadRecord(JsonData data, int index)
        {
            CRecordInfo info = new CRecordInfo();
            // The index is the entry's position in its list, and _Find looks records up by it.
            info.m_idx = index;
            info.m_iID = _Long(data, "id");
            info.m_cCombatMode = _Int(data, "mode");
            info.m_cRecommendFlag = _Int(data, "recommend");
            info.m_iAvgScore = _Int(data, "score");
            info.m_iCost = _Int(data, "cost");
            info.m_iElapseTime = _Int(data, "time");
            info.m_iMVPID = _Long(data, "mvp");
            info.m_bFinish = data.Keys.Contains("finish") && (bool)data["finish"];
            // A record already here is downloaded.
            if (File.Exists(_FileOf(info)))
                info.m_iDownLoadProgress = 100;
            OBGameSystem.ReadTeams(info.m_ObTeamInfo, data.Keys.Contains("teams") ? data["teams"] : null);
            return info;
        }

        private static int _Int(JsonData data, string key)
        {
            // A missing key gives 0; a present value must be held as an int for the cast.
            return data.Keys.Contains(key) ? (int)data[key] : 0;
        }

        private static long _Long(JsonData data, string key)
        {
            // Converting through the text form accepts numbers that LitJson holds as either int or
            // long; a missing key gives 0.
            return data.Keys.Contains(key) ? Convert.ToInt64(data[key].ToString()) : 0;
        }

        /// <summary>
        /// Folder of the records on this device.
        /// </summary>
        public static string RecordDir
        {
            get { return Path.Combine(Application.persistentDataPath, "Record"); }
        }

        public void Init()
        {
            m_bInit = true;
            // The mode is reset without End, so a recording in progress is not written.
            m_Mode = eRecordMode.None;
            if (!Directory.Exists(RecordDir))
                Directory.CreateDirectory(RecordDir);
        }

        public void SetClientVersion(string version)
        {
            m_ClientVersion = version ?? string.Empty;
        }

        public bool CheckMode(eRecordMode mode)
        {
            return m_Mode == mode;
        }

        public void AddEventListener(eRecordEvent evt, EventHandler<EventArgs> fun)
        {
            m_Events.AddListener((int)evt, fun);
        }

        public void RemoveEventListener(eRecordEvent evt, EventHandler<EventArgs> fun)
        {
            m_Events.RemoveListener((int)evt, fun);
        }

        private void _Raise(eRecordEvent evt)
        {
            m_Events.RaiseEvent((int)evt, this, EventArgs.Empty);
        }

        private void _Error(eRecordError error)
        {
            RecordError = error;
            _Raise(eRecordEvent.RecordError);
        }

        #region record
        /// <summary>
        /// Starts recording the battle's combat messages into the given file name.
        /// </summary>
        public bool StartRecord(string fileName)
        {
            if (!m_bInit)
            {
                _Error(eRecordError.ER_NotInit);
                return false;
            }
            m_Frames.Clear();
            m_RecordFile = Path.Combine(RecordDir, fileName);
            m_Time = 0f;
            // With the last snapshot one interval back, time - m_LastSnap >= 30 holds for any
            // first message at time 0 or later, so the record starts with a snapshot.
            m_LastSnap = -SNAP_INTERVAL;
            m_Mode = eRecordMode.Record;
            return true;
        }

        /// <summary>
        /// Adds one combat message at the battle time it arrived; a snapshot of the battle view is
        /// taken first when the last one is older than the snapshot interval.
        /// </summary>
        public void RecordMessage(float time, int msgId, string body)
        {
            if (m_Mode != eRecordMode.Record)
                return;
            m_Time = time;
            // Example: with a snapshot at 0 and messages at 10, 29.9 and 30.2, only the one at
            // 30.2 gets a new snapshot, since 30.2 - 0 >= 30; the next is then due at 60.2 or
            // later.
            if (m_OnSaveSnap != null && time - m_LastSnap >= SNAP_INTERVAL)
            {
                MemoryStream ms = new MemoryStream();
                BinaryWriter bw = new BinaryWriter(ms);
                m_OnSaveSnap(bw);
                bw.Flush();
                // The snapshot is added before the message of the same time, so after a seek to it
                // that message is replayed right after the restore.
                m_Frames.Add(new Frame { time = time, msgId = SNAP_MSG, snap = ms.ToArray() });
                m_LastSnap = time;
            }
            m_Frames.Add(new Frame { time = time, msgId = msgId, body = body ?? string.Empty });
        }

        /// <summary>
        /// Ends recording or playback. A record is written to its file; one too short or too big is
        /// dropped with an error.
        /// </summary>
        public void End()
        {
            if (m_Mode == eRecordMode.Record)
            {
                // A record that is too short is dropped; the frames are cleared below in every
                // case, so a failed write loses the recording.
                if (m_Frames.Count < MIN_FRAMES)
                    _Error(eRecordError.RecordFailTooSmall);
                else if (!_Write(m_RecordFile))
                    _Error(eRecordError.WriteFileError);
            }
            // The playback and recording state is reset in either mode; the record list and the
            // callbacks are kept.
            m_Mode = eRecordMode.None;
            m_Frames.Clear();
            m_Next = 0;
            m_Time = 0f;
            m_bPaused = false;
            m_Speed = 1;
            if (m_Driver != null)
            {
                // Destroying the driver stops the Update calls until the next PlayFile.
                UnityEngine.Object.Destroy(m_Driver);
                m_Driver = null;
            }
        }

        private bool _Write(string file)
        {
            try
            {
                // Serializing into memory first lets the size be checked before anything is
                // written to disk.
                MemoryStream ms = new MemoryStream();
                BinaryWriter bw = new BinaryWriter(ms);
                // BinaryWriter writes strings with a length prefix, so _Read's ReadString calls
                // read the same layout back: head, version, frame count, then each frame.
                bw.Write(FILE_HEAD);
                bw.Write(m_ClientVersion);
                bw.Write(m_Frames.Count);
                for (int i = 0; i < m_Frames.Count; ++i)
                {
                    Frame f = m_Frames[i];
                    bw.Write(f.time);
                    bw.Write(f.msgId);
                    if (f.msgId == SNAP_MSG)
                    {
                        // Snapshots are stored as a length followed by the bytes, and messages as
                        // a length-prefixed string.
                        bw.Write(f.snap.Length);
                        bw.Write(f.snap);
                    }
                    else
                        bw.Write(f.body);
                }
                bw.Flush();
                if (ms.Length > MAX_BYTES)
                {
                    _Error(eRecordError.RecordFailTooLarge);
                    return true;
                }
                File.WriteAllBytes(file, ms.ToArray());
                return true;
            }
            catch (IOException)
            {
                // An I/O failure returns false, which End reports as WriteFileError.
                return false;
            }
        }
        #endregion

        #region playback
        private ePlayerResult _Read(string file)
        {
            if (!File.Exists(file))
                return ePlayerResult.NoExist;
            try
            {
                // The whole file is read into memory before it is parsed.
                BinaryReader br = new BinaryReader(new MemoryStream(File.ReadAllBytes(file)));
                if (br.ReadString() != FILE_HEAD)
                    return ePlayerResult.BinaryFileError;
                if (br.ReadString() != m_ClientVersion)
                    return ePlayerResult.VersionError;
                int count = br.ReadInt32();
                // Frames are cleared only after the head and the version pass, so a rejected file
                // leaves the current frames as they are.
                m_Frames.Clear();
                for (int i = 0; i < count; ++i)
                {
                    Frame f = new Frame();
                    f.time = br.ReadSingle();
                    f.msgId = br.ReadInt32();
                    if (f.msgId == SNAP_MSG)
                        f.snap = br.ReadBytes(br.ReadInt32());
                    else
                        f.body = br.ReadString();
                    m_Frames.Add(f);
                }
                return ePlayerResult.PlayOK;
            }
            catch (EndOfStreamException)
            {
                // A truncated file ends in EndOfStreamException and is reported as a bad file; the
                // frames read up to that point stay in m_Frames.
                return ePlayerResult.BinaryFileError;
            }
        }

        /// <summary>
        /// Loads the record file and starts playing it from its beginning.
        /// </summary>
        public ePlayerResult PlayFile(string file)
        {
            ePlayerResult res = _Read(file);
            if (res != ePlayerResult.PlayOK)
            {
                // Only a version mismatch maps to VersionIncorrect; a missing, foreign or
                // truncated file all report ReadFileError.
                _Error(res == ePlayerResult.VersionError ? eRecordError.VersionIncorrect : eRecordError.ReadFileError);
                return res;
            }
            m_Mode = eRecordMode.clientPlayback;
            m_Time = 0f;
            m_Next = 0;
            m_Speed = 1;
            m_bPaused = false;
            // A record's battle is watched as a live game is.
            TSingleton<selneRo.Project.Assets.Scripts.LevelScript.LevelConfig.LevelInfoManager>.GetInstance().m_bObserverMode = true;
            // The driver is made once and kept across scene loads; outside play mode none is made,
            // so Update must then be called directly.
            if (m_Driver == null && Application.isPlaying)
            {
                m_Driver = new GameObject("OBRecordSystem");
                UnityEngine.Object.DontDestroyOnLoad(m_Driver);
                m_Driver.AddComponent<Driver>();
            }
            return ePlayerResult.PlayOK;
        }

        /// <summary>
        /// Whether a whole record file is loaded and playing, so its timeline can be sought.
        /// </summary>
        public bool IsLoadingToEnd()
        {
            // True only while playing with at least one frame loaded.
            return m_Mode == eRecordMode.clientPlayback && m_Frames.Count > 0;
        }

        public ePlayerResult RequestPlayOBRecord(CRecordInfo record)
        {
            if (record == null)
                return ePlayerResult.NoExist;
            // A paid record that is not fully downloaded needs buying; a free one that is
            // incomplete is only not finished.
            if (record.m_iCost > 0 && record.m_iDownLoadProgress < 100)
                return ePlayerResult.NeedBuy;
            if (record.m_iDownLoadProgress < 100)
                return ePlayerResult.NotFinished;
            return PlayFile(_FileOf(record));
        }

        public ePlayerResult RequestPlayOBRecord(int index)
        {
            return RequestPlayOBRecord(_Find(index));
        }

        /// <summary>
        /// Gets a record ready to play: one already here starts, another one is downloaded first.
        /// </summary>
        public ePlayerResult RequestOBRecord(int index)
        {
            CRecordInfo record = _Find(index);
            if (record == null)
                return ePlayerResult.NoExist;
            // Unlike RequestPlayOBRecord, this checks for the file itself; a bought record also
            // passes, since OnBuyRecord sets its cost to 0.
            if (record.m_iCost > 0 && !File.Exists(_FileOf(record)))
                return ePlayerResult.NeedBuy;
            if (record.m_iDownLoadProgress < 100)
            {
                // The download proceeds as the server's parts arrive; calling again once progress
                // reaches 100 plays the record.
                BeginLoadRecord(record);
                return ePlayerResult.NotFinished;
            }
            return RequestPlayOBRecord(record);
        }

        /// <summary>
        /// Dispatches every frame whose time has come, in recorded order, at the play speed.
        /// </summary>
        public void Update(float deltaTime)
        {
            if (m_Mode != eRecordMode.clientPlayback || m_bPaused)
                return;
            // Example: at speed 4 a 0.02 s frame moves play time by 0.08 s, and every frame whose
            // time is at or below the new value goes out in this one call.
            m_Time += deltaTime * m_Speed;
            while (m_Next < m_Frames.Count && m_Frames[m_Next].time <= m_Time)
            {
                Frame f = m_Frames[m_Next++];
                // Snapshots serve only for seeking and are passed over in normal play.
                if (f.msgId == SNAP_MSG)
                    continue;
                // Before a level hears the record's notices, they go where the combat server's go
                // (its battle's init announces the battle).
                if (m_onPlayFrame != null)
                    m_onPlayFrame(f.msgId, f.body);
                else
                    TSingleton<selneRo.Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().Receive(f.msgId, JsonMapper.ToObject(f.body));
            }
        }

        public void Pause()
        {
            m_bPaused = true;
            _Raise(eRecordEvent.PlayPropChanged);
        }

        public void Continue()
        {
            m_bPaused = false;
            _Raise(eRecordEvent.PlayPropChanged);
        }

        public bool Paused()
        {
            return m_bPaused;
        }

        public int PlaySpeed()
        {
            return m_Speed;
        }

        /// <summary>
        /// Each step doubles the speed, up to eight times.
        /// </summary>
        public void SpeedUp(int steps)
        {
            // Example: from 2, SpeedUp(3) gives 4, then 8, and stops because the loop ends at
            // MAX_SPEED; the event is raised even when nothing changed.
            for (int i = 0; i < steps && m_Speed < MAX_SPEED; ++i)
                m_Speed *= 2;
            _Raise(eRecordEvent.PlayPropChanged);
        }

        public void SpeedDown(int steps)
        {
            // Integer halving steps through 8, 4, 2, 1 and never goes below 1.
            for (int i = 0; i < steps && m_Speed > 1; ++i)
                m_Speed /= 2;
            _Raise(eRecordEvent.PlayPropChanged);
        }

        /// <summary>
        /// Length of the record in milliseconds.
        /// </summary>
        public int TotalBattleTimeLength()
        {
            // Uses the last frame's time, e.g. 125.5 s gives 125500.
            return m_Frames.Count == 0 ? 0 : (int)(m_Frames[m_Frames.Count - 1].time * 1000);
        }

        private int _SnapAfter(float time)
        {
            for (int i = 0; i < m_Frames.Count; ++i)
            {
                // Returns the first snapshot strictly after time, or -1.
                if (m_Frames[i].msgId == SNAP_MSG && m_Frames[i].time > time)
                    return i;
            }
            return -1;
        }

        private int _SnapBefore(float time)
        {
            int found = -1;
            for (int i = 0; i < m_Frames.Count; ++i)
            {
                // Returns the last snapshot strictly before time, or -1.
                if (m_Frames[i].msgId == SNAP_MSG && m_Frames[i].time < time)
                    found = i;
            }
            return found;
        }

        public bool CanSeekNext()
        {
            return _SnapAfter(m_Time) >= 0;
        }

        public bool CanSeekPrev()
        {
            // Looks half an interval further back so a press just after a snapshot goes to the one
            // before it: at 40 s with snapshots at 0 and 30 the bound is 25 and it picks 0; at 50
            // s it picks 30.
            return _SnapBefore(m_Time - SNAP_INTERVAL / 2) >= 0;
        }

        public void SeekNext()
        {
            _SeekTo(_SnapAfter(m_Time));
        }

        public void SeekPrev()
        {
            _SeekTo(_SnapBefore(m_Time - SNAP_INTERVAL / 2));
        }

        /// <summary>
        /// Skips what came before the battle (hero pick) to the first snapshot.
        /// </summary>
        public void SeekToBattle()
        {
            // The first snapshot with a time above -1, which for recorded times of 0 or more is
            // the first snapshot of all.
            _SeekTo(_SnapAfter(-1f));
        }

        private void _SeekTo(int snapIndex)
        {
            // A -1 from the search helpers ends here and does nothing.
            if (snapIndex < 0 || snapIndex >= m_Frames.Count)
                return;
            Frame snap = m_Frames[snapIndex];
            m_Time = snap.time;
            // Dispatching resumes after the snapshot, so messages recorded at its time go out on
            // the next Update.
            m_Next = snapIndex + 1;
            // RecordReset is raised before the snapshot is loaded, so listeners hear of the jump
            // before the state is restored.
            _Raise(eRecordEvent.RecordReset);
            if (m_OnLoadSnap != null)
                m_OnLoadSnap(new BinaryReader(new MemoryStream(snap.snap)));
        }
        #endregion

        #region record list
        private CRecordInfo _Find(int index)
        {
            // Matches m_idx, the index given when the list was read, not the position in
            // m_Records, which shifts after DelRecord.
            return m_Records.Find(r => r.m_idx == index);
        }

        private string _FileOf(CRecordInfo record)
        {
            // A record with no file name uses its id: id 123 gives 123.rec in RecordDir.
            return Path.Combine(RecordDir, string.IsNullOrEmpty(record.m_strFile) ? record.m_iID + ".rec" : record.m_strFile);
        }

        /// <summary>
        /// Local records are read from this device; the other lists are asked of the server.
        /// </summary>
        public void RequestRecordList(OBGameInfo.eOBGameType type)
        {
            m_eRecordType = type;
            if (type == OBGameInfo.eOBGameType.OB_Local)
            {
                List<CRecordInfo> list = new List<CRecordInfo>();
                if (Directory.Exists(RecordDir))
                {
                    string[] files = Directory.GetFiles(RecordDir, "*.rec");
                    // Sorting by path gives a steady order, so the same files keep the same
                    // indexes between listings.
                    Array.Sort(files);
                    for (int i = 0; i < files.Length; ++i)
                    {
                        CRecordInfo info = new CRecordInfo();
                        info.m_idx = i;
                        info.m_strFile = Path.GetFileName(files[i]);
                        long id;
                        // A name that is not a number leaves the id at 0.
                        long.TryParse(Path.GetFileNameWithoutExtension(files[i]), out id);
                        info.m_iID = id;
                        // Files on the device count as fully downloaded and finished.
                        info.m_iDownLoadProgress = 100;
                        info.m_bFinish = true;
                        list.Add(info);
                    }
                }
                OnRecordList(list);
                return;
            }
            JsonData body = new JsonData();
            body["type"] = (int)type;
            _Send(RecordMsg.RecordList, body);
        }

        public void RequestSearchRecord(int heroID, string playerName)
        {
            m_eRecordType = OBGameInfo.eOBGameType.Search;
            JsonData body = new JsonData();
            body["hero"] = heroID;
            body["name"] = playerName ?? string.Empty;
            _Send(RecordMsg.SearchRecord, body);
        }

        /// <summary>
        /// Asks for the record of one battle: of my history by its server, combat id and start
        /// time, or of a friend's live match by its record id.
        /// </summary>
        public void RequestRecordByID(int serverID, long combatID, long createTime, long recordID)
        {
            JsonData body = new JsonData();
            body["server"] = serverID;
            body["combat"] = combatID;
            body["time"] = createTime;
            body["id"] = recordID;
            _Send(RecordMsg.RecordByID, body);
        }

        public void RequestBuyRecord(int index)
        {
            CRecordInfo record = _Find(index);
            if (record == null)
                return;
            JsonData body = new JsonData();
            body["id"] = record.m_iID;
            _Send(RecordMsg.BuyRecord, body);
        }

        /// <summary>
        /// Asks the server for the record's file; its parts arrive through OnRecordData.
        /// </summary>
        public void BeginLoadRecord(CRecordInfo record)
        {
            // Nothing is requested for a null or complete record.
            if (record == null || record.m_iDownLoadProgress >= 100)
                return;
            JsonData body = new JsonData();
            body["id"] = record.m_iID;
            _Send(RecordMsg.DownloadRecord, body);
        }

        public void DelRecord(int index, bool bNotify)
        {
            CRecordInfo record = _Find(index);
            if (record == null)
                return;
            string file = _FileOf(record);
            if (File.Exists(file))
                File.Delete(file);
            m_Records.Remove(record);
            if (bNotify && m_onRecordUpdate != null)
                m_onRecordUpdate(m_Records);
        }

        public void OnRecordList(List<CRecordInfo> records)
        {
            // The new list replaces the old one rather than merging with it, and listeners get the
            // same list object this class keeps.
            m_Records = records;
            if (m_onRecordUpdate != null)
                m_onRecordUpdate(m_Records);
        }

        public void OnGetRecordInfo(CRecordInfo record)
        {
            // The entry is added only if no record has its index; the callback runs even for null.
            if (record != null && _Find(record.m_idx) == null)
                m_Records.Add(record);
            if (m_onGetRecord != null)
                m_onGetRecord(record);
        }

        public void OnBuyRecord(long recordID, eRecordBuyRes res)
        {
            CRecordInfo record = m_Records.Find(r => r.m_iID == recordID);
            // A record bought is downloaded to be played.
            if (res == eRecordBuyRes.Succeed && record != null)
            {
                // A cost of 0 lets RequestPlayOBRecord play the record once its download
                // completes.
                record.m_iCost = 0;
                BeginLoadRecord(record);
            }
            if (m_onRecordBuyRes != null)
                m_onRecordBuyRes(record != null ? _FileOf(record) : string.Empty, res);
        }

        /// <summary>
        /// A part of a downloaded record: appended to its file, with the progress in percent.
        /// </summary>
        public void OnRecordData(long recordID, byte[] data, int progress)
        {
            CRecordInfo record = m_Records.Find(r => r.m_iID == recordID);
            // Parts of records not in the current list are dropped.
            if (record == null)
                return;
            if (!Directory.Exists(RecordDir))
                Directory.CreateDirectory(RecordDir);
            // The file is created anew on the first part, when the given progress is 0 or less or
            // the record has none yet, and is appended to after that; e.g. parts at 40, 80 and 100
            // create it, then append twice.
            using (FileStream fs = new FileStream(_FileOf(record), progress <= 0 || record.m_iDownLoadProgress == 0 ? FileMode.Create : FileMode.Append))
                fs.Write(data, 0, data.Length);
            // Progress is clamped to 0..100; at 100 the record counts as downloaded.
            record.m_iDownLoadProgress = Mathf.Clamp(progress, 0, 100);
        }

        private static bool _Send(RecordMsg msg, JsonData body)
        {
            // Returns whether RemoteManager accepted the message; the callers here ignore the
            // result.
            return TSingleton<selneRo.Project.Assets.Scripts.RemoteScript.RemoteManager>.GetInstance().SendMessage((int)msg, body);
        }
        #endregion

        public void Dispose()
        {
            // End runs first, so a recording in progress is written before the list is cleared.
            End();
            m_Records.Clear();
            m_onRecordUpdate = null;
            m_onGetRecord = null;
            m_onRecordBuyRes = null;
        }
    }
}
