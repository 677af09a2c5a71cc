/*
 * Plays game sounds by id, either through a fixed set of AudioSources on the object tagged
 * SoundController or through a source the caller passes in. Slot 0 carries the looping back sound
 * and slot 1 the system or loop sound. Slots from index 2 up form a pool for one-shots, and
 * _popQueue hands them out oldest first. Each request looks up a SoundData in SoundDataManager,
 * may be skipped by its Probability, gets a random pitch step, and then goes through PlaySound to
 * the loop or the one-shot path. Clips come from the local dictionary, then AudioClipCacheMgr,
 * then CAssetManager. When no clip is found and cybeZo.FS.IS_AB or IS_LitUpdate is set, the
 * request is stored and replayed from a load callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace galvaTra.Audio
{
    /// <summary>
    /// One shared instance obtained through TSingleton. enabled stays false until _Init binds the
    /// sources, so every play call returns at once before that.
    /// </summary>
    public class AudioController : cybeZo.TSingleton<AudioController>, IDisposable
    {
        /// <summary>
        /// Filled lazily by initSoundDataObject from the configs/Sound/SoundDataObject config.
        /// </summary>
        private evvaRa.Sound.SoundDataObject m_data;
        public AudioController()
        {
            // 10 is only the starting capacity; the list grows as pool indices are added.
            _popQueue = new ArrayList(10);
            _cacheAudio = new Dictionary<string, AudioClip>();

            // Sources are bound only if an object tagged SoundController exists when the instance
            // is built. Otherwise _Init does not run here, enabled stays false, and nothing plays.
            GameObject soundController = GameObject.FindGameObjectWithTag("SoundController");

            if (soundController != null)
            {
                _Init(soundController);
            }

        }

        public bool enabled { get; set; }

        /// <summary>
        /// Clears the static reference in AudioControllerDelegate, so the next delegate to wake
        /// fetches the instance again and keeps its object.
        /// </summary>
        public void Dispose()
        {
            AudioControllerDelegate.sAudioController = null;
        }

        /// <summary>
        /// Slot layout: 0 is the back sound, 1 is the system or loop sound, and 2 and up are pooled
        /// one-shots. _idArray runs parallel to it and records the last sound id started on each
        /// slot.
        /// </summary>
        private AudioSource[] _source = null;

        private int[] _idArray = null;

        public void PlayAudio(int ID)
        {
            PlayAudio(ID, null);
        }

        public evvaRa.Sound.SoundData GetSoundData(int ID)
        {
           return cybeZo.TSingleton<evvaRa.Sound.SoundDataManager>.GetInstance().GetData(ID);
        }

        public void PlaySystemAudio(int ID)
        {
            // With no sources, or with index 1 (the system source) missing because there are fewer
            // than two sources, the call does nothing.
            if (_source != null && _source.Length > 1)
            {
                if (!enabled)
                {
                    return;
                }
                evvaRa.Sound.SoundData data = cybeZo.TSingleton<evvaRa.Sound.SoundDataManager>.GetInstance().GetData(ID);
                if (data == null)
                {
                    return;
                }
                // Probability gates the sound. With 0.3, a draw of 0.5 skips it and a draw of 0.2
                // plays it; values of 1 or more skip the draw.
                if (data.Probability < 1.0f)
                {
                    float fRange = UnityEngine.Random.Range(0.0f, 1.0f);
                    if (data.Probability < fRange)
                    {
                        return;
                    }
                }

                float fpitch = data.MaxPitch;
                if (data.MaxPitch != data.MinPitch)
                {
                    // The integer Range excludes 9, so the pitch takes one of nine even steps.
                    // With min 0.8, max 1.2 and index 4: 0.8 + 0.4 × 0.5 = 1.0.
                    int ipitchIndex = UnityEngine.Random.Range(0, 9);
                    fpitch = data.MinPitch + (data.MaxPitch - data.MinPitch) * (ipitchIndex / 8f);
                }
                // Slot 1 takes SystemVolume and the chosen pitch. Its id is stored before
                // playback, so HasAudio and StopAudioSound(int) can find it.
                _source[1].volume = _systemVolume;
                _source[1].pitch = fpitch;
                _idArray[1] = ID;
                // Passing slot 1 explicitly sends the sound down PlaySound's caller-source
                // branches instead of the one-shot pool.
                PlaySound(data, _source[1], ID);
            }
        }

        public bool HasSystemAudio()
        {
            if (_source != null && _source.Length > 1 && _source[1].isPlaying)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when any slot whose recorded id matches is still playing. An id of 0 also matches
        /// playing slots that never had an id recorded, because _idArray starts zeroed.
        /// </summary>
        public bool HasAudio(int id)
        {
            if (_idArray != null)
            {
                for (int i = 0; i < _idArray.Length; i++)
                {
                    if (_idArray[i] == id && _source[i].isPlaying)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void PlayAudio(int ID, AudioSource source)
        {
            PlayAudio(ID, source, 0);
        }

        /// <summary>
        /// teamId picks the volume scale applied to a caller's source; 0 means no team scaling.
        /// </summary>
        public void PlayAudio(int ID, AudioSource source, int teamId)
        {
            if (!enabled)
            {
                return;
            }
            evvaRa.Sound.SoundData data = cybeZo.TSingleton<evvaRa.Sound.SoundDataManager>.GetInstance().GetData(ID);
            if (data == null)
            {
                return;
            }
            PlayAudio(data, source, teamId);
        }

        public void PlayAudio(evvaRa.Sound.SoundData data, AudioSource source)
        {
            PlayAudio(data, source, 0);
        }

        public void PlayAudio(evvaRa.Sound.SoundData data, AudioSource source, int teamId)
        {
            if (!enabled)
            {
                return;
            }
            if (data == null)
            {
                return;
            }
            if (data.Probability < 1.0f)
            {
                float fRange = UnityEngine.Random.Range(0.0f, 1.0f);
                if (data.Probability < fRange)
                {
                    return;
                }
            }
            float fpitch = data.MaxPitch;
            if (data.MaxPitch != data.MinPitch)
            {
                int ipitchIndex = UnityEngine.Random.Range(0, 9);
                fpitch = data.MinPitch + (data.MaxPitch - data.MinPitch) * (ipitchIndex / 8f);
            }
            // Volume starts from ActorVolume and is scaled by team. With actor 0.8, a matching
            // team and TeamVolume 0.5 give 0.4; any other nonzero team uses EnemyVolume instead.
            if (source != null)
            {
                if (teamId == 0)
                {
                    source.volume = _acotrVolume;
                }
                else if (teamId == TeamId)
                {
                    source.volume = _acotrVolume * TeamVolume;
                }
                else
                {
                    source.volume = _acotrVolume * EnemyVolume;
                }
                source.pitch = fpitch;
            }
            // The id passed on is data.ID, so the SoundData overloads record that id rather than a
            // caller-chosen one.
            PlaySound(data, source, data.ID);
        }

        public void PlayBackSound(int ID)
        {
            if (!enabled)
            {
                return;
            }
            evvaRa.Sound.SoundData data = cybeZo.TSingleton<evvaRa.Sound.SoundDataManager>.GetInstance().GetData(ID);
            if (data == null)
            {
                return;
            }
            // The back sound plays with the data's Volume, whatever its Loop flag says.
            PlayBackSound(data.ResPath, data.Volume, ID);
        }

        /// <summary>
        /// Always routes to slot 0 as a loop, through the path without a caller source.
        /// </summary>
        public void PlayBackSound(string res, float volume, int id)
        {
            if (!enabled)
            {
                return;
            }
            PlayLoopSound(res, volume, 0, null, id);
        }

        /// <summary>
        /// Fixes sourceID at 1, so a loop with no caller source lands on the system/loop slot.
        /// </summary>
        void PlayLoopSound(string res, float volume, AudioSource source, int id)
        {
            if (!enabled)
            {
                return;
            }
            PlayLoopSound(res, volume, 1, source, id);
        }

        /// <summary>
        /// Pending request saved while a clip loads; sourceID matters only when source is null.
        /// </summary>
        private class AudioPlayInfo
        {
            public string resName;
            public float volume = 0.0f;
            public int sourceID = 0;
            public AudioSource source = null;
            public int id = 0;
        }

        /// <summary>
        /// Pending requests, looked up by resource name in the load callbacks.
        /// </summary>
        private List<AudioPlayInfo> m_listAudioPlayInfo = new List<AudioPlayInfo>();
        /// <summary>
        /// Returns the first entry whose resName equals res, or null when none does.
        /// </summary>
        private AudioPlayInfo getAudioPlayInfo(string res)
        {
            for (int i = 0; i < m_listAudioPlayInfo.Count; ++i)
            {
                if (m_listAudioPlayInfo[i].resName.Equals(res))
                {
                    return m_listAudioPlayInfo[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Load callback for loop requests. It replays the saved request on slot sourceID or on the
        /// saved caller source; a null clip is logged and dropped.
        /// </summary>
        void OnLoadSucAndPlayLoopSound(string strPath, AudioClip clip)
        {
            if (null == clip)
            {
                Debug.LogError("not found sound res:" + strPath);
                return;
            }

            AudioPlayInfo audioPlayIfo = getAudioPlayInfo(strPath);
            if (null != audioPlayIfo)
            {
                if (null == audioPlayIfo.source)
                {
                    PlayLoopSound(clip, audioPlayIfo.volume, audioPlayIfo.sourceID, audioPlayIfo.id);
                }
                else
                {
                    PlayLoopSound(clip, audioPlayIfo.source, audioPlayIfo.volume);
                }
            }
        }

        void OnLoadSucAndPlayOnceSound(string resName, AudioClip clip)
        {
            if (null == clip)
            {
                Debug.LogError("not found sound res");
                return;
            }

            // Caching the loaded clip in AudioClipCacheMgr lets later _GetClip calls find it
            // without another load.
            CacheMgr.AudioClipCacheMgr.Instance().CacheAudioClip(resName, clip);

            AudioPlayInfo audioPlayIfo = getAudioPlayInfo(resName);
            if (null != audioPlayIfo)
            {
                if (null == audioPlayIfo.source)
                {
                    PlayOnceClip(clip, audioPlayIfo.volume, audioPlayIfo.id);
                }
                else
                {
                    PlayOnceClip(clip, audioPlayIfo.source, audioPlayIfo.volume);
                }
            }
        }
        void PlayLoopSound(string res, float volume, int sourceID, AudioSource source, int id)
        {
            if (!enabled)
            {
                return;
            }
            AudioClip clip = null;
            // _cacheAudio is checked first, then _GetClip. If both fail and neither FS flag is
            // set, the null clip continues and the callee below ignores it.
            if (_cacheAudio.ContainsKey(res))
            {
                clip = _cacheAudio[res];
            }
            else
            {
                clip = _GetClip(res);
                if (null == clip)
                {
                    if (cybeZo.FS.IS_AB || cybeZo.FS.IS_LitUpdate)
                    {
                        // The request is stored before the load starts, so the callback can find
                        // it by res.
                        SaveAudioPlayInfo(res, volume, sourceID, source, id);
                        AbMgr.AbResMgr.Instance().LoadSoundAb(res, OnLoadSucAndPlayLoopSound);
                        return;
                    }
                }
            }

            // With no caller source, sourceID picks the controller slot: 0 for the back sound, 1
            // otherwise.
            if (null == source)
            {               
                PlayLoopSound(clip, volume, sourceID,id);
            }
            else
            {
                PlayLoopSound(clip, source, volume);
            }
        }

        void PlayLoopSound(AudioClip clip, float volume, int sourceID, int id)
        {
            if (!enabled)
            {
                return;
            }
            if (null == clip || _source == null)
            {
                return;
            }

            // Only slots 0 and 1 take loops here. Volume is scaled by SoundVolume, so a data
            // volume of 0.5 with SoundVolume 0.8 gives 0.4.
            if (_source.Length > 0 && sourceID <= 1)
            {
                _source[sourceID].clip = clip;
                _source[sourceID].volume = volume * SoundVolume;
                _source[sourceID].loop = true;
                _source[sourceID].Play();
                _idArray[sourceID] = id;
            }
        }

        /// <summary>
        /// Stops every playing slot with this id, which can be more than one.
        /// </summary>
        public void StopAudioSound(int id)
        {
            if (_idArray != null)
            {
                for (int i = 0; i < _idArray.Length; i++)
                {
                    if (_idArray[i] == id && _source[i].isPlaying)
                    {
                        _source[i].Stop();
                    }
                }
            }
        }

        public void StopAudioSound(AudioSource source, evvaRa.Sound.SoundData data)
        {
            // Only sounds whose data sets isCancel can be stopped this way; others keep playing.
            if (data == null || !data.isCancel)
            {
                return;
            }
            if (null != source)
            {
                source.Stop();
            }
        }

        public void StopAudioSound(AudioSource source, int ID)
        {
            // Same rule as the SoundData overload, applied after looking the id up.
            evvaRa.Sound.SoundData data = cybeZo.TSingleton<evvaRa.Sound.SoundDataManager>.GetInstance().GetData(ID);
            if (data == null || !data.isCancel)
            {
                return;
            }
            if (null != source)
            {
                source.Stop();
            }
        }

        /// <summary>
        /// Stops only the pooled one-shot slots; slots 0 and 1 keep playing.
        /// </summary>
        public void StopAudioSound()
        {
            if (_source != null && _source.Length > 1)
            {
                for (int i = 2; i < _source.Length; i++)
                {
                    _source[i].Stop();
                }
            }
        }

        public void StopBackSound()
        {
            if (_source != null && _source.Length > 0)
            {
                _source[0].Stop();
            }
        }

        public void StopLoopSound()
        {
            if (_source != null && _source.Length > 1)
            {
                _source[1].Stop();
            }
        }

        public float GetAudioLengthByID(int ID)
        {
            float fLength = 0.0f;
            evvaRa.Sound.SoundData data = cybeZo.TSingleton<evvaRa.Sound.SoundDataManager>.GetInstance().GetData(ID);
            if (data == null)
            {
                return 0.0f;
            }
            // Uses the synchronous lookup only and never starts a bundle load, so a clip that is
            // not yet available reports 0.
            AudioClip clip = _GetClip(data.ResPath);
            if (clip != null)
            {
                fLength = clip.length;
            }
            return fLength;
        }

        void PlayOnceSound(string res, float volume, AudioSource source, int id)
        {
            if (!enabled)
            {
                return;
            }
            // One-shots are dropped whenever SystemVolume is below 0.01, including those sent to a
            // caller's source.
            if (SystemVolume < 0.01f)
            {
                return;
            }
            AudioClip clip = null;
            if (_cacheAudio.ContainsKey(res))
            {
                clip = _cacheAudio[res];
            }
            else
            {
                clip = _GetClip(res);
                if (null == clip)
                {
                    if (cybeZo.FS.IS_AB || cybeZo.FS.IS_LitUpdate)
                    {
                        SaveAudioPlayInfo(res, volume, 0, source, id);
                        AbMgr.AbResMgr.Instance().LoadSoundAb(res, OnLoadSucAndPlayOnceSound);
                        return;
                    }
                }
            }

            if (null == source)
            {               
                PlayOnceClip(clip, volume, id);
            }
            else
            {
                PlayOnceClip(clip, source, volume);
            }
        }

        void PlayOnceClip(AudioClip clip, float volume, int id)
        {
            if (!enabled)
            {
                return;
            }
            if (null == clip)
            {
                Debug.LogError("Invalid clip");
                return;
            }
            
            if (_source != null && _source.Length > 1)
            {
                // An idle slot from index 2 up wins first. If all are busy, the front of
                // _popQueue, the slot used longest ago, is taken over.
                int idx = -1;

                for (int i = 2; i < _source.Length; ++i)
                {
                    if (!_source[i].isPlaying)
                    {
                        idx = i;
                        break;
                    }
                }
                // Example: slots 2–4 all playing with queue [3, 2, 4] pick slot 3, and the queue
                // becomes [2, 4, 3].
                if (idx == -1 && _popQueue.Count > 0)
                {
                    idx = (int)_popQueue[0];
                }
                if (idx != -1)
                {
                    _source[idx].PlayOneShot(clip, volume * AudioVolume);
                    _idArray[idx] = id;
                    // Removing the index and adding it at the end keeps _popQueue in order of last
                    // use, oldest first.
                    _popQueue.Remove(idx);
                    _popQueue.Add(idx);
                }
            }
        }

        void PlayOnceClip(AudioClip clip, AudioSource source, float volume)
        {
            if (null != clip && null != source)
            {
                // volume × AudioVolume is a scale on top of the source's own volume, which
                // PlayAudio set from the team rules.
                source.PlayOneShot(clip, volume * AudioVolume);
            }
        }

        void PlayLoopSound(AudioClip clip, AudioSource source, float volume)
        {
            if (null != clip && null != source)
            {
                // The configured volume replaces whatever volume the source had, and the source's
                // loop setting is left unchanged.
                source.clip = clip;
                source.volume = volume;
                source.Play();
            }
        }

        public void ClearCache()
        {
            // Clears only the local dictionary; clips held by AudioClipCacheMgr stay cached.
            _cacheAudio.Clear();
        }

        private void initSoundDataObject()
        {
            // Loads the config once; later calls keep the existing m_data.
            if (m_data == null)
            {
                m_data = cybeZo.FS.LoadConfigInstance("configs/Sound/SoundDataObject") as evvaRa.Sound.SoundDataObject;
                m_data.Init();
            }
        }

        /// <summary>
        /// Applies at once to slot 0, and loops started later on slots 0 and 1 multiply their
        /// volume by it. Setting the same value again changes nothing.
        /// </summary>
        public float SoundVolume
        {
            get { return _soundVolume; }
            set
            {
                if (_soundVolume != value)
                {
                    _soundVolume = value;
                    if (_source != null && _source.Length > 0)
                    {
                        _source[0].volume = _soundVolume;
                    }
                }
            }
        }

        /// <summary>
        /// Applies at once to slot 1 and is reapplied by PlaySystemAudio. Below 0.01 it also blocks
        /// every one-shot.
        /// </summary>
        public float SystemVolume
        {
            get { return _systemVolume; }
            set
            {
                if (_systemVolume != value)
                {
                    _systemVolume = value;
                    if (_source != null && _source.Length > 1)
                    {
                        _source[1].volume = _systemVolume;
                    }
                }
            }
        }

        public int SourceCount
        {
            get { return _source != null ? _source.Length : 0; }
        }

        /// <summary>
        /// Sets every source from index 1 up to this value and scales each one-shot's volume.
        /// </summary>
        public float AudioVolume
        {
            get { return _audioVolume; }
            set
            {
                if (_audioVolume != value)
                {
                    _audioVolume = value;
                    if (_source != null)
                    {
                        for (int i = 1; i < _source.Length; ++i)
                        {
                            _source[i].volume = _audioVolume;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Base volume for sounds played on a caller's source, before the team or enemy scale.
        /// </summary>
        public float ActorVolume
        {
            get { return _acotrVolume; }
            set
            {
                _acotrVolume = value;
            }
        }

        /// <summary>
        /// AudioListener.volume scales all audio the application plays.
        /// </summary>
        public float GlobalVolume
        {
            get { return AudioListener.volume; }
            set
            {
                AudioListener.volume = value;
            }
        }

        /// <summary>
        /// Compared with the teamId passed to PlayAudio to choose TeamVolume or EnemyVolume.
        /// </summary>
        public int TeamId
        {
            get { return _teamId; }
            set
            {
                _teamId = value;
            }
        }

        public float TeamVolume
        {
            get { return _teamSoundVolume; }
            set
            {
                _teamSoundVolume = value;
            }
        }

        public float EnemyVolume
        {
            get { return _enemySoundVolume; }
            set
            {
                _enemySoundVolume = value;
            }
        }

        /// <summary>
        /// Runs once. Sources come in GetComponents order, so the component order on the
        /// SoundController object decides which is back, system and pool. Slots 0 and 1 loop; the
        /// rest do not.
        /// </summary>
        private void _Init(GameObject gameObject)
        {
            if (m_bInit)
            {
                return;
            }
            _source = gameObject.GetComponents<AudioSource>();
            for (int i = 0; i < _source.Length; i++)
            {
                _source[i].loop = (i > 1 ? false : true);
            }
            _idArray = new int[_source.Length];
            m_bInit = true;
            enabled = true;
        }

        private void PlaySound(evvaRa.Sound.SoundData data, AudioSource source, int id)
        {
            // A disabled caller source drops the sound. Otherwise the Loop flag picks the loop or
            // one-shot path, using the data's path and volume.
            if (source != null && !source.enabled)
            {
                return;
            }
            if (data.Loop)
            {
                PlayLoopSound(data.ResPath, data.Volume, source, id);
            }
            else
            {
                PlayOnceSound(data.ResPath, data.Volume, source, id);
            }
        }

        /// <summary>
        /// Looks in AudioClipCacheMgr first, then falls back to a CAssetManager load; null means
        /// neither produced a clip.
        /// </summary>
        AudioClip _GetClip(string strRes)
        {
            AudioClip clip = null;
            clip = CacheMgr.AudioClipCacheMgr.Instance().GetAudioCip(strRes);
            if (null == clip)
            {
                clip = _LoadAudioClip(strRes);
                if (null == clip)
                {
                    return null;
                }
            }
            return clip;
        }

        AudioClip _LoadAudioClip(string strResPath)
        {
            AudioClip clip = null;

            CAsset asset = Singleton<CAssetManager>.instance.GetResource(strResPath, typeof(AudioClip), AssetType_e.Audio, false, false);
            if (null != asset)
                clip = asset.m_content as AudioClip;

            // Successful loads are stored in AudioClipCacheMgr, so the next lookup hits the cache.
            if (null != clip)
            {
                CacheMgr.AudioClipCacheMgr.Instance().CacheAudioClip(strResPath, clip);
            }
            return clip;
        }

        /// <summary>
        /// Stores the pending play request for a sound id until its resource is loaded.
        /// </summary>
        void SaveAudioPlayInfo(string res, float volume, int sourceID, AudioSource source, int id)
        {
            // One entry per id: a newer request for the same id overwrites the old one, resource
            // name included.
            for (int i = 0; i < m_listAudioPlayInfo.Count; ++i)
            {
                AudioPlayInfo audioPlayInfo = m_listAudioPlayInfo[i];
                if (audioPlayInfo.id == id)
                {
                    audioPlayInfo.resName = res;
                    audioPlayInfo.volume = volume;
                    audioPlayInfo.source = source;
                    audioPlayInfo.sourceID = sourceID;
                    return;
                }
            }

            AudioPlayInfo audioInfo = new AudioPlayInfo();
            audioInfo.resName = res;
            audioInfo.volume = volume;
            audioInfo.sourceID = sourceID;
            audioInfo.source = source;
            audioInfo.id = id;
            m_listAudioPlayInfo.Add(audioInfo);
            audioInfo = null;
        }

        /// <summary>
        /// All volumes and scales default to 1, so nothing is attenuated until a setter runs.
        /// </summary>
        private float _soundVolume = 1.0f;
        private float _audioVolume = 1.0f;
        private float _acotrVolume = 1.0f;
        private float _systemVolume = 1.0f;

        private int _teamId = 0;
        private float _teamSoundVolume = 1.0f;
        private float _enemySoundVolume = 1.0f;

        /// <summary>
        /// Pool slot indices in order of last use, oldest first.
        /// </summary>
        private ArrayList _popQueue = null;

        Dictionary<string, AudioClip> _cacheAudio = null;

        private bool m_bInit = false;
    }


}
