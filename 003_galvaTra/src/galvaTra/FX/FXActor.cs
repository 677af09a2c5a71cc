/*
 * Manages one visual effect together with an optional sound; FXParam is a separate bag of effect
 * settings that Clear resets. Play only arms the actor: it stops any earlier run, records
 * lifetime, looping and the sound, and marks the actor alive without making an object. The first
 * SetShow after Play fetches the object from the game-object cache, plays the sound, and applies
 * the parent, pose, scale and speed recorded earlier. Update counts the lifetime down and calls
 * Stop, which returns the object to the cache. SetShow and Stop keep FXController's screenCount in
 * step.
 */
using System;
using UnityEngine;

using cybeZo;
using galvaTra.Audio;
using galvaTra.MemCache.GameObjectCachePool;

using evvaRa.FX;
using evvaRa.Sound;
namespace galvaTra.FX
{
    public class FXParam : TPoolClass<FXParam>, IClear
    {
        public Vector3 loc = Vector3.zero;
        public Transform targetTrans = null;
        public Transform rasierTrans = null;
        public AudioSource audioSource = null;
        public int iPlayerInstID = 0;
        public float fAnimSpeed = 1.0f;
        public int iScale = 100;
        public int iQuality = 2;
        public bool IsMian = false;
        public int teamId = 0;
        public int skinId = 0;
        public delegate void OnAttachToParent(GameObject sfxObj);
        public OnAttachToParent onAttachToParent = null;
		public int TargetType = -1;
        public FXParam()
        { }
        public void Clear()
        {
            loc = Vector3.zero;
            targetTrans = null;
            audioSource = null;
            rasierTrans = null;
            iPlayerInstID = 0;
            fAnimSpeed = 1.0f;
            iScale = 100;
            iQuality = 2;
            IsMian = false;
            teamId = 0;
			TargetType = -1;
        }
    }
    public class FXActor : TPoolClassDebug<FXParam>, IDisposable, IClone<FXActor>, IClear
    {
        /// <summary>
        /// Transform values recorded while no object exists; _ImplementPlay applies them once the
        /// object has been fetched.
        /// </summary>
        private Vector3 m_pos;
        private Quaternion m_rot;
        private Transform m_parent;
        private float m_fScale;
        public bool IsMain = false;
        public FXParam.OnAttachToParent m_AttachToParent = null;
        public string m_strRes = string.Empty;
        public enum EFXState
        {
            FX_ACTOR_STATE_ALIVE,
            FX_ACTOR_STATE_STOP,
            Dead = FX_ACTOR_STATE_STOP,
        }

        private GameObject m_gameObject = null;
        private Transform m_enemyobj = null;
        private Transform m_teamobj = null;
        //记录特效生命时间
        private float m_fLifeTime = 0.0f;
        /// <summary>
        /// Alive from Play until Stop, even while no object has been fetched yet.
        /// </summary>
        private EFXState m_state = EFXState.FX_ACTOR_STATE_STOP;
        private int m_iD = 0;
        private bool m_bLoop = false;
        private Vector3 m_InitPosition = Vector3.zero;
        private SoundData m_AudioData = null;
        private AudioSource m_AudioSource = null;
        private int m_teamId = 0;
        private bool m_hitrotf = false;
        private float m_fSpeed = 1.0f;
        private bool m_AudioPlayed = false;
        /// <summary>
        /// Set once _ImplementPlay has tried to fetch the object, whether or not it got one. A
        /// missing resource is therefore not requested again until the next Play clears this flag.
        /// </summary>
        private bool m_ObjCreated = false;
        public FXActor() { }
        public FXActor(int iD, string res, Vector3 position,long lKey)
        {
            Init(iD, res, position,lKey);
        }
        /// <summary>
        /// Records identity, resource and start position, and resets scale, the rotation flag, the
        /// attach callback and the sound references. It doesn't touch m_state, the lifetime or
        /// m_parent.
        /// </summary>
        public void Init(int iD, string res, Vector3 position,long lKey)
        {
            m_iD = iD;
            m_strRes = res;
            m_InitPosition = position;
            m_AudioData = null;
            m_AudioSource = null;
            m_fScale = 1.0f;
            m_AttachToParent = null;
            m_hitrotf = false;
            m_gameObject = null;
            m_lKey = lKey;
        }

        public void Clear()
        {}
        public EFXState State
        {
            get { return m_state; }
        }
        /// <summary>
        /// Sets the speed on the state of each child Animation's default clip, then sends SetSpeed
        /// to the object's own components; DontRequireReceiver avoids an error when none of them
        /// handles it. The value is kept so _ImplementPlay can apply it to an object fetched later.
        /// </summary>
        public void SetSpeed(float fSpd)
        {
            m_fSpeed = fSpd;
            if (m_gameObject != null)
            {
                Animation[] animation = m_gameObject.GetComponentsInChildren<Animation>();
                for (var i = 0; i < animation.Length; i++)
                {
                    if (animation[i].clip != null)
                        animation[i][animation[i].clip.name].speed = m_fSpeed;
                }
                m_gameObject.SendMessage("SetSpeed", m_fSpeed, SendMessageOptions.DontRequireReceiver);
            }
        }
        public void SetScale(float fScale)
        {
            m_fScale = fScale;
            if (m_gameObject != null)
            {
                m_gameObject.SendMessage("SetScale", m_fScale, SendMessageOptions.DontRequireReceiver);
            }
        }
        /// <summary>
        /// Resets local position, rotation and scale to identity under the new parent. That is why
        /// a rotation from SetTransRotation has to be applied again after this. The attach callback
        /// runs only when both the object and a parent exist.
        /// </summary>
        public void BindTo(Transform parent)
        {
            m_parent = parent;
            if (m_gameObject != null)
            {
                m_gameObject.transform.parent = parent;
                m_gameObject.transform.localPosition = Vector3.zero;
                m_gameObject.transform.localRotation = Quaternion.identity;
                m_gameObject.transform.localScale = Vector3.one;
                if (m_parent != null && m_AttachToParent != null)
                {
                    m_AttachToParent(m_gameObject);
                }
            }
        }
        public void SetTransRotation(Quaternion rotation)
        {
            m_rot = rotation;
            // This flag tells _ImplementPlay to apply the rotation again after BindTo, which
            // otherwise leaves the local identity rotation.
            m_hitrotf = true;
            if (m_gameObject != null)
            {
                m_gameObject.transform.rotation = rotation;
            }
        }
        public void SetTransform(Vector3 pos, Quaternion rot)
        {
            m_pos = pos;
            m_rot = rot;
            if (m_gameObject != null)
            {
                m_gameObject.transform.position = m_pos;
                m_gameObject.transform.rotation = rot;
            }
        }
        
        /// <summary>
        /// Falls back from the live object to the parent's pose, and then to the last values
        /// recorded by SetTransform or SetTransRotation.
        /// </summary>
        public void GetTransform(out Vector3 pos, out Quaternion rot)
        {
            if (m_gameObject != null)
            {
                pos = m_gameObject.transform.position;
                rot = m_gameObject.transform.rotation;
            }
            else if (m_parent != null)
            {
                pos = m_parent.transform.position;
                rot = m_parent.transform.rotation;
            }
            else
            {
                pos = m_pos;
                rot = m_rot ;
            }
        }

        public int ID
        {
            get{ return m_iD; }
        }

        public GameObject EffectGameObject
        {
            get{ return m_gameObject; }
        }

        private long m_lKey = 0;
        public long Key { get { return m_lKey; } set { m_lKey = value; } }

        /// <summary>
        /// At quality BEAUTIFUL, High detail turns the root on, Middle turns off the child Lod1,
        /// and any lower level turns off both Lod0 and Lod1. At quality GOOD, High turns the root
        /// on and anything else turns off Lod0. Other quality settings change nothing. Only the
        /// root is ever activated here, so Lod children turned off earlier stay off.
        /// </summary>
        public void UpdateLod()
        {
            if (m_gameObject == null)
            {
                return ;
            }
            if (QualityManager.GetInstance().QualitySetter == EffectQuality.BEAUTIFUL)
            {
                if (FXController.GetInstance().FXBaddish == FXData.FXBadd.High)
                {
                    m_gameObject.SetActive(true);
                }
                else if (FXController.GetInstance().FXBaddish == FXData.FXBadd.Middle)
                {
                    Transform trans1 = m_gameObject.transform.FindChild("Lod1");
                    if (trans1 != null)
                    {
                        trans1.gameObject.SetActive(false);
                    }
                }
                else
                {
                    Transform trans = m_gameObject.transform.FindChild("Lod0");
                    Transform trans1 = m_gameObject.transform.FindChild("Lod1");
                    if (trans != null)
                    {
                        trans.gameObject.SetActive(false);
                    }
                    if (trans1 != null)
                    {
                        trans1.gameObject.SetActive(false);
                    }
                }
            }
            else if (QualityManager.GetInstance().QualitySetter == EffectQuality.GOOD)
            {
                if (FXController.GetInstance().FXBaddish == FXData.FXBadd.High)
                {
                    m_gameObject.SetActive(true);
                }
                else
                {
                    Transform trans = m_gameObject.transform.FindChild("Lod0");
                    if (trans != null)
                    {
                        trans.gameObject.SetActive(false);
                    }
                }
            }
        }
        public void Update(float fTime)
        {
            // Looping effects never expire through Update; only Stop or a new Play ends them.
            if (m_bLoop)
            {
                return;
            }
            // A negative fTime passed to Play leaves the lifetime below zero, so this early return
            // keeps the effect from expiring here as well.
            if (m_fLifeTime < 0.0f)
            {
                return;
            }
            // Example: Play with fTime 2 and then four updates of 0.5 leave 1.5, 1.0, 0.5 and 0,
            // and that last update calls Stop. An fTime of 0 stops on the first update.
            m_fLifeTime -= fTime;
            if (m_fLifeTime <= 0.0f)
            {
                Stop();
            }
        }
        /// <summary>
        /// Hiding keeps the object, so screenCount is unchanged. A one-shot sound's data is
        /// dropped, so if it hasn't played yet, a later SetShow won't play it; a looping sound's
        /// data is kept.
        /// </summary>
        public void SetHide()
        {
            if (m_gameObject != null && m_gameObject.active == true)
            {
                m_gameObject.SetActive(false);
            }
            if (m_AudioData != null)
            {
                if (m_AudioData.Loop == false)
                {
                    m_AudioData = null;
                }
            }
        }
        /// <summary>
        /// The first SetShow after Play fetches the object and plays the sound. screenCount grows
        /// only when an object was actually made, matching the decrement in Stop.
        /// </summary>
        public void SetShow()
        {
            if (m_gameObject == null)
            {
                _ImplementPlay();

                if (m_gameObject != null)
                {
                    FXController.GetInstance().screenCount++;
                }
            }
            if (m_gameObject != null && m_gameObject.active == false)
            {
                m_gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Zeroing the lifetime and setting state STOP end the run. If no object was fetched,
        /// nothing goes back to the cache and screenCount is unchanged.
        /// </summary>
        public void Stop()
        {
            m_fLifeTime = 0.0f;
            if (m_gameObject != null)
            {
                GameObjectCacheMgr.GetInstance().RecycleObject(m_gameObject);
                FXController.GetInstance().screenCount--;
                m_gameObject = null;
            }
            // The sound is stopped once, and only if this actor started it, even when no object
            // was made; the source may be shared and play other sounds later.
            if (m_AudioPlayed && null != m_AudioSource)
            {
                AudioController.GetInstance().StopAudioSound(m_AudioSource, m_AudioData);
                m_AudioSource = null;
            }
            m_state = EFXState.FX_ACTOR_STATE_STOP;
        }
        public bool Play(float fTime, int iSound, bool bLoop, AudioSource source, int teamId)
        {
            // Stop runs before the flags are reset, so it can still see that the previous run
            // played a sound and stop it.
            Stop();
            m_bLoop = bLoop;
            m_AudioPlayed = false;
            m_ObjCreated = false;
            m_teamId = teamId;
            m_AudioData = null;
            m_AudioSource = null;

            // A sound id of 0 means no sound.
            if (iSound != 0)
            {
                SoundData audioData = AudioController.GetInstance().GetSoundData(iSound);
                if (null != audioData)
                {
                    // The source and sound are stored only if the sound id resolves. Otherwise the
                    // actor plays no sound.
                    m_AudioSource = source;
                    m_AudioData = audioData;
                }
            }
            //设置特效生命值
            m_fLifeTime = fTime;
            m_state = EFXState.FX_ACTOR_STATE_ALIVE;
            return true;
        }
        private void _ImplementPlay()
        {
            if (null != m_AudioData && false == m_AudioPlayed)
            {
                AudioController.GetInstance().PlayAudio(m_AudioData, m_AudioSource, m_teamId);
                m_AudioPlayed = true;
            }

            // m_ObjCreated limits the fetch to one attempt per Play, and an empty resource name
            // still counts as an attempt.
            if (null == m_gameObject && false == m_ObjCreated)
            {
                if (m_strRes.Length > 0)
                {
                    //告诉特效类型是蓝方还是红方
                    m_gameObject = galvaTra.MemCache.GameObjectCachePool.GameObjectCacheMgr.GetInstance().GetObject(m_strRes, m_InitPosition, true) as GameObject;

                    if (m_gameObject != null)
                    {
                        // Only objects that have both the Base/Base_Team and Base/Base_Enemy
                        // children are switched. The team variant shows when the team id given to
                        // Play matches the player's team, and the enemy variant shows otherwise.
                        m_teamobj = m_gameObject.transform.Find("Base/Base_Team");
                        m_enemyobj = m_gameObject.transform.Find("Base/Base_Enemy");
                        if (m_teamId == FXController.GetInstance().PlayerTeamID)
                        {
                            if (m_teamobj != null && m_enemyobj != null)
                            {
                                m_teamobj.gameObject.SetActive(true);
                                m_enemyobj.gameObject.SetActive(false);
                            }
                        }
                        else
                        {
                            if (m_teamobj != null && m_enemyobj != null)
                            {
                                m_teamobj.gameObject.SetActive(false);
                                m_enemyobj.gameObject.SetActive(true);
                            }
                        }
                    }
                }

                m_ObjCreated = true;
            }

            // Without an object the sound may still have played above, but none of the recorded
            // settings below are applied.
            if (m_gameObject == null)
            {
                return;
            }

            // The same detail rules as UpdateLod, applied to the newly fetched object.
            if (QualityManager.GetInstance().QualitySetter == EffectQuality.BEAUTIFUL)
            {
                if (FXController.GetInstance().FXBaddish == FXData.FXBadd.High)
                {
                    m_gameObject.SetActive(true);
                }
                else if (FXController.GetInstance().FXBaddish == FXData.FXBadd.Middle)
                {
                    Transform trans1 = m_gameObject.transform.FindChild("Lod1");
                    if (trans1 != null)
                    {
                        trans1.gameObject.SetActive(false);
                    }
                }
                else
                {
                    Transform trans = m_gameObject.transform.FindChild("Lod0");
                    Transform trans1 = m_gameObject.transform.FindChild("Lod1");
                    if (trans != null)
                    {
                        trans.gameObject.SetActive(false);
                    }
                    if (trans1 != null)
                    {
                        trans1.gameObject.SetActive(false);
                    }
                }
            }
            else if (QualityManager.GetInstance().QualitySetter == EffectQuality.GOOD)
            {
                if (FXController.GetInstance().FXBaddish == FXData.FXBadd.High)
                {
                    m_gameObject.SetActive(true);
                }
                else
                {
                    Transform trans = m_gameObject.transform.FindChild("Lod0");
                    if (trans != null)
                    {
                        trans.gameObject.SetActive(false);
                    }

                }
            }

            // With a parent, BindTo also runs the attach callback. Without one, the object is
            // moved to m_pos and m_rot, so m_InitPosition only affects where GetObject places it
            // before this line.
            if (m_parent != null)
            {
                BindTo(m_parent);
                if (m_hitrotf)
                {
                    SetTransRotation(m_rot);
                }
            }
            else
            {
                SetTransform(m_pos, m_rot);
            }
            // Scale and speed recorded before the object existed are pushed to it here.
            SetScale(m_fScale);
            SetSpeed(m_fSpeed);
        }
        /// <summary>
        /// Unlike the overload above, this leaves the sound data, m_AudioPlayed and the team
        /// unchanged. A sound already played in an earlier run is therefore not played again.
        /// </summary>
        public bool Play(float fTime, bool bLoop)
        {
            Stop();
            m_bLoop = bLoop;
            m_ObjCreated = false;
            m_fLifeTime = fTime;
            m_state = EFXState.FX_ACTOR_STATE_ALIVE;
            return true;
        }

        public void Dispose()
        {
            Stop();
            if (null != m_gameObject)
            {
                UnityEngine.Object.Destroy(m_gameObject);
                m_gameObject = null;
            }
        }
        /// <summary>
        /// The copy gets only the id, resource, start position and key. Transform, sound and
        /// lifetime start fresh, and its state is STOP.
        /// </summary>
        public FXActor Clone()
        {
            return new FXActor(m_iD, m_strRes, m_InitPosition,m_lKey);
        }
    }
}
