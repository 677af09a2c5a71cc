/*
 * Base for scene characters: it wraps one GameObject and caches its transform, Rigidbody,
 * AudioSources and collider size, all bound through setParam. Movement stores a velocity with
 * SetVelocity and applies it in UpdateMove, through the Rigidbody when it is not kinematic and as
 * a position offset otherwise. Sounds go to AudioController on one of the object's own sources,
 * and only while CVisible is true. Dispose hands the object back to GameObjectCacheMgr. Subclasses
 * supply the per-frame update, scene add and remove, ordering and Reset.
 */
using System;
using UnityEngine;
using evvaRa.Charactor;
using galvaTra.Audio;
using galvaTra.MemCache.GameObjectCachePool;
using cybeZo;
using cybeZo.Helper;


namespace galvaTra.Charactor
{
  public abstract class Charactor : cybeZo.IDisposable2, IComparable
  {
        /// <summary>
        /// Leaves the object unbound until setParam runs. Until then, component lookups return null
        /// and GetVelocity returns zero.
        /// </summary>
        protected Charactor()
        {

        }
        public Charactor(CharactorData staticData, GameObject gameObject)
        {
            // The object is also its own audio source holder, and with no pool the collider size
            // is measured from its bounds.
            setParam(staticData, gameObject, gameObject, null);
        }
        /// <summary>
        /// Can be called again to rebind to another object; the moving flag is cleared each time.
        /// </summary>
        public void setParam(CharactorData staticData,GameObject gameObject,GameObject sourceObj,galvaTra.MemCache.GameObjectCachePool.GameObjectCachPool gameObjectPool)
        {
            m_staticData = staticData;
            _InitGameObject(gameObject, sourceObj, gameObjectPool);     
        }   
        public int InstanceID { get; set; }

        public bool Enable { get; set; }

        #region GameObect properties
        public CharactorData staticData
        {
            get { return m_staticData; }
        }
        public Transform transform
        {
            get { return m_trans; }
            private set { m_trans = value; }
        } 
        
        public Quaternion CRotation
        {
            get { return m_qua; }
            private set { m_qua = value; }
        }

        public GameObject gameObject
        {
            get { return m_graphic; }
        }

        /// <summary>
        /// 选取一个当前可用的audiosource.
        /// </summary>
        public AudioSource audio
        {
            get
            {
                if (m_audios != null)
                {
                    for (int i = 0; i < m_audios.Length; ++i)
                    {
                        if (!m_audios[i].isPlaying)
                        {
                            return m_audios[i];
                        }
                    }

                    // When every source is busy, a random one is returned so the sound still gets
                    // a source. Null comes back only when there are no sources or no bound object.
                    if (m_audios.Length > 0)
                    {
                        int idx = UnityEngine.Random.Range(0, m_audios.Length);
                        return m_audios[idx];
                    }
                    return null;
                }
                return null;
            }
        }
        #endregion

        #region Physics
        public bool IsPhysics()
        {
            return m_physics != null;
        }
        public void SetConstraint(RigidbodyConstraints constraints)
        {
            if (m_physics != null)
            {
                m_physics.constraints = constraints;
            }
        }
        public void EnableKinematic(bool b)
        {
            if (m_physics != null)
            {
                m_physics.isKinematic = b;
            }
        }
        public void EnableGravity(bool b)
        {
            if (m_physics != null)
            {
                m_physics.useGravity = b;
            }
        }

        public Vector3 GetVelocity()
        {
            if (m_physics != null)
            {
                return m_physics.velocity;
            }

            return Vector3.zero;
        }

        public void SetVelocity(Vector3 v)
        {
            // Only stores the velocity; UpdateMove applies it. Any nonzero vector marks the
            // character as moving.
            m_vVel = v;
            m_bMoving = (m_vVel != Vector3.zero);
        }

        #endregion

        #region Moving
        /// <summary>
        /// Reflects only the last SetVelocity; assigning to it has no effect.
        /// </summary>
        public bool Moving
        {
            get { return m_bMoving; }
            set { }
        }

        /// <summary>
        /// Relative offset. With a Rigidbody it moves the body's transform directly rather than
        /// through physics.
        /// </summary>
        public void Move(Vector3 vMove)
        {
            if (m_physics != null)
            {
                m_physics.transform.position += vMove;
            }
            else if (transform != null)
            {
                transform.position += vMove;
            }
        }

        /// <summary>
        /// Absolute placement at targetPos + vMove: a target of (1,0,0) and a move of (0,0,2) end
        /// at (1,0,2).
        /// </summary>
        public void Move(Vector3 vMove, Vector3 targetPos)
        {
            targetPos += vMove;
            if (m_physics != null)
            {
                m_physics.transform.position = targetPos;
            }
            else if (transform != null)
            {
                transform.position = targetPos;
            } 
        }
        #endregion

        public void RotateMove(Quaternion qua, bool SetTransform = true)
        {
            if (SetTransform)
            {
                if (m_physics != null)
                {
                    m_physics.transform.rotation = qua;
                }

                else
                {
                    transform.rotation = qua;
                }
            }
            // The rotation is recorded even when SetTransform is false, so CRotation can differ
            // from the object's actual rotation.
            CRotation = qua;
        }


        public float colliderRaidus
        {
            get { return m_fCollidRadius; }
            protected set { m_fCollidRadius = value; }
        }
        public float colliderHigh
        {
            get { return m_fcolliderHigh; }
            protected set { m_fcolliderHigh = value; }
        }  

        public bool CVisible
        {
            get { return m_CameraVisible; }
            // Every assignment calls onCVisible, even when the value does not change.
            set
            {
                m_CameraVisible = value;
                onCVisible(m_CameraVisible);
            }
        }
        protected virtual void onCVisible(bool bCVisible)
        {

        }
        private bool m_CameraVisible;  
        /// <summary>
        /// A non-kinematic body gets the velocity each call and physics moves it. Otherwise the
        /// position shifts by velocity × elapsed, so (2,0,0) over 0.5 s moves by (1,0,0).
        /// </summary>
        public void UpdateMove(float fElapseTime)
        {
            if (m_physics != null)
            {
                if (!m_physics.isKinematic)
                {
                    m_physics.velocity = m_vVel;
                }

                else
                {
                    if (m_bMoving)
                    {
                        Move(m_vVel * fElapseTime);
                    }
                }
            }
            else
            {
                if (m_bMoving)
                {
                    Move(m_vVel * fElapseTime);
                }
            }
        }

        public virtual void Update(float fTime, float fElapseTime)
        {

        }

        public virtual void Dispose(bool bShouldRecycle)
        {
            // After the object is recycled, a second call only clears m_staticData.
            if (m_graphic != null)
            {
                m_trans = null;
                m_physics = null;
                m_audios = null;
                TSingleton<GameObjectCacheMgr>.GetInstance().RecycleObject(m_graphic);
                m_graphic = null;
            }
            m_staticData = null;
        }

        public void ImplGameObjectFunction(Action<GameObject> fun)
        {
            if (m_graphic != null)
            {
                fun(m_graphic);
            }
        }

        public abstract void FixUpdate(float fTime, float fElapseTime);

        public abstract bool OnAddToSecne(object[] paramters);

        public abstract void OnRemoveFromScene(object[] paramters);

        public abstract int CompareTo(object obj);

        public abstract void Reset();

        public T GetGameObjectCompoent<T>() where T : Component
        {
            if (null == m_graphic)
            {
                return null;
            }
            return m_graphic.GetComponent<T>();
        }

        public T GetGameObjectCompoentInChildren<T>() where T : Component
        {
            if (null == m_graphic)
            {
                return null;
            }
            return m_graphic.GetComponentInChildren<T>();
        }

        /// <summary>
        /// Checks only direct children, in index order, and returns the first match; the object
        /// itself and deeper descendants are not searched.
        /// </summary>
        public T GetGameObjectCompoentInChild<T>() where T : Component
        {
            if (null == m_graphic)
            {
                return null;
            }
            for (int i = 0; i < m_graphic.transform.childCount; i++)
            {
                T t = m_graphic.transform.GetChild(i).GetComponent<T>();
                if (t != null)
                {
                    return m_graphic.transform.GetChild(i).GetComponent<T>();
                }
            }
            return null;
        }

        /// <summary>
        /// Needs a bound object first, since m_audios stays null until _InitGameObject finds one.
        /// </summary>
        public void SetAudioPriority(int iPriority)
        {
            for (int i = 0; i < m_audios.Length; i++)
            {
                m_audios[i].priority = iPriority;
            }
        }

        private void _InitGameObject(GameObject gameObject, GameObject soruceObj, galvaTra.MemCache.GameObjectCachePool.GameObjectCachPool gameObjectPool)
        {
             m_bMoving = false;
            m_graphic = gameObject;
            // A null object returns early, leaving transform, sources and body as they were.
            if (null == m_graphic)
            {
                return;
            }
            m_trans = m_graphic.transform;
            // Sources come from soruceObj when given, so sound can play from a different object
            // than the one that moves.
            if (soruceObj != null)
            {
                m_audios = soruceObj.GetComponents<AudioSource>();
            }
            else
            {
                m_audios = m_graphic.GetComponents<AudioSource>();
            }
            m_physics = m_graphic.GetComponent<Rigidbody>();
            // A pool supplies shared, precomputed collider sizes; otherwise the radius is measured
            // and the height is filled through the out parameter.
            if (gameObjectPool != null)
            {
                this.m_fCollidRadius = gameObjectPool.m_fCollidRadius;
                this.m_fcolliderHigh = gameObjectPool.m_fcolliderHigh;
            }
            else
            {            
                m_fCollidRadius = xGameObjectUtility.GetBoundRaidusAndHeight(m_graphic, out m_fcolliderHigh);
            }
            
        }

        public virtual void PlayAudio(int audioID)
        {
            // The audio property picks the source, so overlapping sounds spread across the
            // object's sources. Team id 0 means ActorVolume with no team scaling.
            if (CVisible)
            {
                TSingleton<AudioController>.GetInstance().PlayAudio(audioID, this.audio);
            }
        }

        protected CharactorData m_staticData = null;
        protected GameObject m_graphic = null;
        protected Transform m_trans = null;
        protected Quaternion m_qua = new Quaternion();
        protected AudioSource[] m_audios = null;
        protected Rigidbody m_physics = null;

        /// <summary>
        /// Defaults of radius 1 and height 0 hold until _InitGameObject measures or copies real
        /// values.
        /// </summary>
        protected float m_fCollidRadius = 1.0f;
        protected float m_fcolliderHigh = 0;
        protected Vector3 m_vVel;
        protected bool m_bMoving = false;
    }
}
