/*
 * Routes the animation keyframe events of one character to sound and visual effects. Init binds
 * the character, and InitEvent(Dictionary) must come after it. That method first calls ClearEvent,
 * then hands the new key data to the character's animation and registers _OnAnimKeyEvent for each
 * non-null entry. Each entry is also recorded in m_Mapdata so ClearEvent can unregister the same
 * keys later. _OnAnimKeyEvent plays audio or spawns an effect depending on the key type, and
 * spawned effects are collected in m_fxlist so ClearEffect can stop them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using galvaTra.Charactor;
using cybeZo;
using selneRo.Project.Assets.Scripts.GameLogic.ConcreteCharactor;
using evvaRa.Animation;
using galvaTra.Audio;
using galvaTra.FX;

namespace selneRo.Generic.Assets.Scripts.GameLogic.Test
{
    /// <summary>
    /// 动画帧动作事件管理器。
    /// </summary>
    public class AnimKeyEventMgr : TSingleton<AnimKeyEventMgr>, IDisposable
    {
        /// <summary>
        /// Instance creates and caches its own object here on first access.
        /// </summary>
        private static AnimKeyEventMgr _instance;
        public static AnimKeyEventMgr Instance
        {
            get{
                if (_instance == null)
                    _instance = new AnimKeyEventMgr();
                return _instance;
            }
        }
        private DynamicCharactor m_context;
        /// <summary>
        /// Effects started by _OnAnimKeyEvent; ClearEffect stops them and empties the list.
        /// </summary>
        private List<FXActor> m_fxlist = new List<FXActor>();
        /// <summary>
        /// Keys registered on the animation, mirrored here so ClearEvent unregisters exactly those.
        /// </summary>
        private Dictionary<string, AnimationKeyData> m_Mapdata = new Dictionary<string, AnimationKeyData>();

        public void Init(DynamicCharactor ac)
        {
            m_context = ac;
        }

        public void InitEvent()
        {
            
        }

        //using new format
        public void InitEvent(Dictionary<string, AnimationKeyData> animdata)
        {
            // m_context is dereferenced without a check, so Init has to run first.
            if (m_context.animation == null)
            {
                return;
            }
            
            // Clearing first removes the previous registrations and effects, and it empties
            // m_Mapdata, so the Add below never meets an old key.
            ClearEvent();
            
            m_context.animation.enabled = true;
            m_context.animation.ResetKeyData(animdata);
            

            // Null entries are skipped both here and in ClearEvent, so they are never registered
            // or unregistered.
            foreach (var vv in animdata)
            {
                if (vv.Value == null)
                    continue;
                
                m_context.animation.RegisterKeyEvent(vv.Key, _OnAnimKeyEvent);
 
                m_Mapdata.Add (vv.Key, vv.Value );
            }

        }



        public void Dispose()
        {
            
        }

        public void Destory()
        {
            
        }

        public void ClearEvent()
        {
            if (m_context.animation == null)
            {
                return;
            }
            foreach (var vv in m_Mapdata)
            {
                if (vv.Value == null)
                    continue;
                
                m_context.animation.UnregisterKeyEvent(vv.Key, _OnAnimKeyEvent);
            }

            ClearEffect();
            m_Mapdata.Clear();
        }

        public void ClearEffect()
        {
            for (int i = 0; i < m_fxlist.Count; i++)
            {
                // Dead or missing effects are skipped; the list is cleared afterwards regardless.
                if (m_fxlist[i] == null || m_fxlist[i].State == FXActor.EFXState.Dead)
                {
                    continue;
                }
                m_fxlist[i].Stop();
            }
            // Audio is also stopped, through the global AudioController.
            TSingleton<AudioController>.GetInstance().StopAudioSound();
            m_fxlist.Clear();
        }

        private void _OnAnimKeyEvent(AnimationKeyInfo keyInfo)
        {
            if (keyInfo == null || m_context == null)
            {
                return;
            }

            // EKT_Sfx keys are ignored here.
            if (keyInfo.KeyType == AnimationKeyDefine.KeyType.EKT_Sfx)
            {
                return;
            }
            else if (keyInfo.KeyType == AnimationKeyDefine.KeyType.EKT_sliense)
            {
                  TSingleton<AudioController>.GetInstance().PlayAudio(keyInfo.KeyAction, m_context.audio, m_context.TeamID);
            }
            else if (keyInfo.KeyType == AnimationKeyDefine.KeyType.EKT_Effect)
            {
                // The parameter object comes from a pool and is filled with the character's
                // transform, audio source, clip speed, effect scale, quality setting and team.
                FXParam fxparam = TPoolClass<FXParam>.AutoCreate();
                fxparam.targetTrans = m_context.transform;
                fxparam.audioSource = m_context.audio;
                if (null != m_context.animation)
                {
                    // The effect's speed follows the current speed of the clip that fired the key.
                    fxparam.fAnimSpeed = m_context.animation.GetAnimationSpeed(keyInfo.AnimationName);
                }
                fxparam.iScale = m_context.staticData.EffectScale;

                fxparam.iQuality = (int)QualityManager.GetInstance().QualitySetter;
                fxparam.onAttachToParent = m_context.GetAttachSfxHandler();

                fxparam.teamId = m_context.TeamID;

                fxparam.IsMian = true;

                // Starting value passed by reference to PlayEffect, which may overwrite it.
                float duration = 1.0f;
                // An effect is spawned and tracked only when VisibleMask is 0; otherwise the
                // pooled parameter is filled but nothing is played.
                if (m_context.VisibleMask == 0)
                {
                    FXActor actor = TSingleton<FXController>.GetInstance().PlayEffect(keyInfo.KeyAction, fxparam, ref duration);
                    m_fxlist.Add(actor);
                }

            }
        }

        
    }
}
