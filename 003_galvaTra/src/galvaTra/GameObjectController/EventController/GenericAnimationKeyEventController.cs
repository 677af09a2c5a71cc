/*
 * Connects a GameObject's BasicAnimationController key callbacks to handlers chosen by key type.
 * Setting Context subscribes _OnKeyEvent for every clip name in the controller's KeyData list, and
 * replacing or clearing Context unsubscribes from the old object first. _OnKeyEvent passes each
 * key to the handler stored at its KeyType's index, and the constructor installs the audio and
 * effect handlers there. Update, FixedUpdate, Save and Load do nothing.
 */
using System.IO;
using UnityEngine;

using cybeZo;
using evvaRa.Animation;
using galvaTra.GameObjectController.AnimationController;
using galvaTra.Audio;
using galvaTra.FX;

namespace galvaTra.GameObjectController.EventController
{
    public class GenericAnimationKeyEventController : IController<GameObject>, IDisposable2
    {
        public GenericAnimationKeyEventController()
        {
            _InitHandler();

            Enable = true;
        }

        public GameObject Context
        {
            get
            {
                return m_context;
            }
            set
            {
                // The old object is unsubscribed while m_context still points to it, because
                // _OnRemoveContext reads Context.
                if (m_context != null)
                {
                    _OnRemoveContext();
                }
                m_context = value;
                if (m_context != null)
                {
                    _OnSetContext();
                    
                    Enable = true;
                }
            }
        }

        #region IController implementation
        public virtual int Update(float fElpaseTime)
        {
            //动画在动画控制器里控制，不能放在Updtae和FixedUpdate里
            return 0;
        }

        public virtual int FixedUpdate(float fElpaseTime)
        {
            //动画在动画控制器里控制，不能放在Updtae和FixedUpdate里
            return 0;
        }

        public bool Enable
        {
            get;
            set;
        }

        public void onCVisible(bool bCVisible)
        {
            
        }
        #endregion

        #region IDisposable2 implementation
        public virtual void Reset()
        {
        }

        public virtual void Dispose(bool bShouldRecycle)
        {
            // Clearing Context unsubscribes from the animation controller before the handler slots
            // are emptied.
            Context = null;
            for (int i = 0; i < m_KeyHandlers.Length; ++i)
            {
                m_KeyHandlers[i] = null;
            }
        }
        #endregion

        #region IO implementation
        public void Save(System.IO.BinaryWriter bw)
        {
        }

        public bool Load(System.IO.BinaryReader br)
        {
            return true;
        }
        #endregion

        /// <summary>
        /// One handler per key type: if the slot is already taken, the existing handler is kept and
        /// false is returned. The type is cast to an index into the five-slot array.
        /// </summary>
        public bool RegistKeytypeHandler(System.Action<AnimationKeyInfo> handler, AnimationKeyDefine.KeyType type)
        {
            if (m_KeyHandlers[(int)type] != null)
            {
                return false;
            }
            m_KeyHandlers[(int)type] = handler;
            return true;
        }
        /// <summary>
        /// Clears every slot holding this delegate, so a handler registered for several types is
        /// removed from all of them.
        /// </summary>
        public void UnregistKeytypeHandler(System.Action<AnimationKeyInfo> handler)
        {
            for (int i = 0; i < m_KeyHandlers.Length; ++i)
            {
                if (m_KeyHandlers[i] == handler)
                {
                    m_KeyHandlers[i] = null;
                }
            }
        }
        #region inner

        /// <summary>
        /// Runs from the base constructor, so a subclass override executes before the subclass
        /// constructor body.
        /// </summary>
        protected virtual void _InitHandler()
        {
            RegistKeytypeHandler(_OnAudioEvent, AnimationKeyDefine.KeyType.AnimKeyAudio);
            RegistKeytypeHandler(_OnFXEvent, AnimationKeyDefine.KeyType.AnimKeySkillEffect);
        }

        protected virtual void _OnSetContext()
        {
            // Without a BasicAnimationController, the controller disables itself and subscribes
            // nothing.
            BasicAnimationController animController = Context.GetComponent<BasicAnimationController>();
            if (animController == null)
            {
                Enable = false;
                return;
            }
            for (int i = 0; i < animController.KeyData.Count; ++i)
            {
                animController.RegisterKeyEvent(animController.KeyData[i].AnimName, _OnKeyEvent);
            }
        }

        protected virtual void _OnRemoveContext()
        {
            BasicAnimationController animController = Context.GetComponent<BasicAnimationController>();
            if (animController == null)
            {
                return;
            }
            for (int i = 0; i < animController.KeyData.Count; ++i)
            {
                animController.UnregisterKeyEvent(animController.KeyData[i].AnimName, _OnKeyEvent);
            }
        }

        private void _OnKeyEvent(AnimationKeyInfo keyInfo)
        {
            if (!Enable)
            {
                return;
            }

            if (keyInfo == null)
            {
                return;
            }

            // Keys whose type has no handler are ignored.
            if (m_KeyHandlers[(int)keyInfo.KeyType] != null)
            {
                m_KeyHandlers[(int)keyInfo.KeyType].Invoke(keyInfo);
            }
        }

        protected void _OnAudioEvent(AnimationKeyInfo keyInfo)
        {
            if (!Enable)
            {
                return;
            }

            TSingleton<AudioController>.GetInstance().PlayAudio(keyInfo.KeyAction, null);
        }

        protected void _OnFXEvent(AnimationKeyInfo keyInfo)
        {
            if (!Enable)
            {
                return;
            }

            // Effect parameters come from a pool and target the context's transform and audio
            // source.
            FXParam param = TPoolClass<FXParam>.AutoCreate();
            param.targetTrans = m_context.transform;
            param.audioSource = m_context.audio;

            // lifeTime is passed by reference, starting at 1.0. When PlayEffect returns an actor
            // and sets lifeTime to -1, the actor is passed to RemoveLoopEffect at once.
            float lifeTime = 1.0f;
            FX.FXActor actor = TSingleton<FXController>.GetInstance().PlayEffect(keyInfo.KeyAction, param, ref lifeTime);
            if(actor != null && lifeTime == -1)
            {
                TSingleton<FXController>.GetInstance().RemoveLoopEffect(actor);
            }
        }
        #endregion inner

        GameObject m_context = null;

        /// <summary>
        /// Handlers indexed by (int)AnimationKeyDefine.KeyType; an empty slot means keys of that
        /// type are dropped.
        /// </summary>
        private System.Action<AnimationKeyInfo>[] m_KeyHandlers = new System.Action<AnimationKeyInfo>[5];
    }
}
