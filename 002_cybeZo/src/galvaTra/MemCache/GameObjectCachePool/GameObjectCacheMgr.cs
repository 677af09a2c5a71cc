/*
 * Maps resource paths to object pools, and hands out, recycles and pre-creates instances. Getting
 * an object pops it from the path's pool. On first use it loads the asset, instantiates it, builds
 * a pool around that instance and pops from it. Each pooled instance handed out is recorded by
 * instance ID so that RecycleObject can find its pool. Recycled objects are parked under a pool
 * root that Init places beneath an inactive utility object, and objects that cannot return to a
 * pool are destroyed.
 */
using System.Collections.Generic;
using System.Collections;
using cybeZo.Helper;
using cybeZo;

namespace galvaTra.MemCache.GameObjectCachePool
{
    public class GameObjectCacheMgr : TSingleton<GameObjectCacheMgr>, System.IDisposable
    {
        /// <summary>
        /// Init creates these. Parenting under the inactive utility object makes parked objects
        /// inactive in the hierarchy without changing their own active flag.
        /// </summary>
        private UnityEngine.GameObject m_poolRoot = null;
        private UnityEngine.Transform m_poolRoot_transform = null;
        private UnityEngine.GameObject m_UtilObj = null;

        //资源 与 池 的对应关系
        private Dictionary<string, GameObjectCachPool> m_dicPool = new Dictionary<string, GameObjectCachPool>();
        //实例与 池 的对应关系
        private Dictionary<int, string> m_dicObjectMap = new Dictionary<int, string>();

        //是否预加载
        private List<string> m_listPreCacheList = new List<string>();

        int nRecycleFailCount = 0;
        //------------
        float fLastGC = 0.0f;
        //----
        float coroutineTime = 0.0f;

        public GameObjectCacheMgr()
            : base()
        {
        }

        /// <summary>
        /// Each call creates a new pool root, while the utility object is created only once and
        /// gets a CSingletonRoot component.
        /// </summary>
        public void Init()
        {
            if (m_UtilObj == null)
            {
                m_UtilObj = new UnityEngine.GameObject("_UtilObj");
                m_UtilObj.AddComponent(typeof(CSingletonRoot));
            }

            m_poolRoot = new UnityEngine.GameObject("PoolRoot");
            m_poolRoot_transform = m_poolRoot.transform;
            if (m_UtilObj != null)
            {
                m_UtilObj.SetActive(false);
                m_poolRoot.transform.SetParent(m_UtilObj.transform);
            }
        }

        public void Dispose()
        {
            // Pools are disposed only when FS.ENABLE_PoolDispose is set, but the table is cleared
            // either way. With the flag off, pooled objects stop being tracked here and are not
            // destroyed.
            if (FS.ENABLE_PoolDispose)
            {
                foreach (KeyValuePair<string, GameObjectCachPool> pool in m_dicPool)
                {
                    pool.Value.Dispose();
                }
            }
            m_dicPool.Clear();
            nRecycleFailCount = 0;
        }

        //---------------------
        private bool ShouldYieldReturn()
        {
            //总消耗时间
            return (UnityEngine.Time.realtimeSinceStartup - coroutineTime > 0.08f);
        }

        /// <summary>
        /// Runs as a coroutine. Every pool is washed in a single step when FS.ENABLE_PoolWashSome
        /// is set, and the coroutine ends after one yield.
        /// </summary>
        public IEnumerator WashSome()
        {
            float tBegin = UnityEngine.Time.realtimeSinceStartup;
            int count = 0;

            if (FS.ENABLE_PoolWashSome)
            {
                foreach (KeyValuePair<string, GameObjectCachPool> pool in m_dicPool)
                {
                    count += pool.Value.WashSome();
                }
            }

            yield return 1;
        }
        //---------------------

        public UnityEngine.GameObject CreatCharactorInstanceByPrefab(UnityEngine.GameObject prefab)
        {
            UnityEngine.GameObject kGameObj = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(prefab);
            return kGameObj;
        }

        public UnityEngine.Object GetObject(string strResPath, UnityEngine.Vector3 initPosition, bool bCache)
        {
            return GetObjectImp(strResPath, initPosition, bCache, 0);
        }

        public UnityEngine.Object GetObjectUI(string strResPath, UnityEngine.Vector3 initPosition, bool bCache)
        {
            return GetObjectImp(strResPath, initPosition, bCache, 4);
        }

        /// <summary>
        /// Only the uncached branch reads ab: 4 uses the UI loader, and any other value loads a
        /// GameObject.
        /// </summary>
        private UnityEngine.Object GetObjectImp(string strResPath, UnityEngine.Vector3 initPosition, bool bCache, int ab)
        {
            // An uncached request returns a fresh instance that is not recorded in the instance
            // map, so RecycleObject later destroys it instead of pooling it.
            if (!bCache)
            {
                UnityEngine.Object prefab = null;
                if (ab != 4)
                {
                    prefab = cybeZo.FS.Load<UnityEngine.GameObject>(strResPath);
                }
                else
                {
                    prefab = cybeZo.FS.LoadUI(strResPath);
                }
                if (prefab != null)
                {
                    return UnityEngine.Object.Instantiate(prefab, initPosition, UnityEngine.Quaternion.identity);
                }
                return null;
            }

            GameObjectCachPool pool;
            UnityEngine.Object tempObj = _GetObject(strResPath, initPosition, out pool, ab);
            if (tempObj != null)
            {
                UnityEngine.GameObject go = tempObj as UnityEngine.GameObject;
                if (go != null)
                {
                    // The object's own active flag is turned on. _GetObject has already unparented
                    // it from the pool root, so it becomes active in the hierarchy.
                    go.SetActive(true);
                }
            }

            return tempObj;
        }

        public UnityEngine.Object GetPoolObject(string strResPath, UnityEngine.Vector3 initPosition, out GameObjectCachPool gcp, bool IsPool = true)
        {
            return GetPoolObject(strResPath, initPosition, out gcp, IsPool, false);
        }

        /// <summary>
        /// IsPool false returns a new instance without creating a pool when none exists yet.
        /// IsKeepOri forces clone mode.
        /// </summary>
        public UnityEngine.Object GetPoolObject(string strResPath, UnityEngine.Vector3 initPosition, out GameObjectCachPool gcp, bool IsPool, bool IsKeepOri)
        {
            UnityEngine.Object tempObj = _GetObject(strResPath, initPosition, out gcp, 0, IsPool, IsKeepOri);
            if (tempObj != null)
            {
                UnityEngine.GameObject go = tempObj as UnityEngine.GameObject;
                if (go != null)
                {
                    go.SetActive(true);
                }
            }

            return tempObj;
        }

        //获取模板资源池
        public UnityEngine.Object GetPoolAIObject(string strResPath, UnityEngine.Vector3 initPosition, out GameObjectCachPool gcp)
        {
            // Unlike GetPoolObject, this does not activate the object, so it keeps whatever active
            // state it had.
            UnityEngine.Object tempObj = _GetObject(strResPath, initPosition, out gcp, 0);
            return tempObj;
        }

        public UnityEngine.Object GetPoolTemplate(string strResPath)
        {
            GameObjectCachPool pool;
            if (m_dicPool.TryGetValue(strResPath, out pool))
            {
                return pool.GetTemplate();
            }
            return null;
        }

        public void SetPoolCapacity(string strResPath, int capacity)
        {
            GameObjectCachPool pool;
            if (m_dicPool.TryGetValue(strResPath, out pool))
            {
                // Lowering the capacity removes nothing. It only makes later Push calls refuse
                // returns until idle plus used falls below the new value.
                pool.Capacity = capacity;
            }
            else
            {
                DevDebug.LogError(@"can't find pool" + strResPath);
            }
        }

        //预缓存 参数：资源的路径，返回是否加载成功
        public bool PreCacheObject(string strResPath)
        {
            // An existing pool counts as success without loading. Otherwise the asset is loaded,
            // and one instance is parked at the origin under the pool root as the pool's template
            // at idle index 0.
            GameObjectCachPool tempPool = null;
            UnityEngine.Object tmpObj = null;
            if (m_dicPool.TryGetValue(strResPath, out tempPool))
            {
                return true;
            }

            tmpObj = _LoadGameObject(strResPath);
            if (null == tmpObj)
            {
                UnityEngine.Debug.LogError(string.Format("查找资源{0}失败", strResPath));
                return false;
            }

            tmpObj = UnityEngine.Object.Instantiate(tmpObj, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
            UnityEngine.GameObject pgameObject = tmpObj as UnityEngine.GameObject;
            handlePoolObj(pgameObject);

            tempPool = new GameObjectCachPool();
            tempPool.Push(tmpObj);

            // The helper's result and out value fill the pool's radius and height fields from the
            // parked instance.
            tempPool.m_fCollidRadius = xGameObjectUtility.GetBoundRaidusAndHeight(tmpObj as UnityEngine.GameObject, out tempPool.m_fcolliderHigh);

            lock (m_dicPool)
            {
                m_dicPool.Add(strResPath, tempPool);
            }

            return true;
        }

        private void handlePoolObj(UnityEngine.GameObject gameObject, bool bInitPos = true)
        {
            if (bInitPos)
            {
                gameObject.transform.position = UnityEngine.Vector3.zero;
            }

            // Keeping the world position means bInitPos false leaves the object where it was when
            // it moves under the pool root.
            gameObject.transform.SetParent(m_poolRoot_transform, true);
        }


        //回收对象到缓存池
        public void RecycleObject(UnityEngine.Object obj)
        {
            // An object goes back into a pool only if its ID is mapped, its path still has a pool
            // and Push accepts it. The mapping is removed first, so recycling the same object
            // twice destroys it the second time.
            string strResPath = string.Empty;
            if (m_dicObjectMap.TryGetValue(obj.GetInstanceID(), out strResPath))
            {
                lock (m_dicObjectMap)
                {
                    m_dicObjectMap.Remove(obj.GetInstanceID());
                }

                if (m_dicPool.ContainsKey(strResPath) && m_dicPool[strResPath].Push(obj))
                {
                    UnityEngine.GameObject go = obj as UnityEngine.GameObject;
                    if (go != null)
                    {
                        handlePoolObj(go);
                    }

                    return;
                }
            }

            // Objects that fall through are destroyed. A Component takes its whole GameObject with
            // it, and any other object type is left alone.
            if (obj is UnityEngine.GameObject)
            {
                UnityEngine.Object.Destroy(obj);
            }
            else if (obj is UnityEngine.Component)
            {
                UnityEngine.Component com = obj as UnityEngine.Component;
                UnityEngine.Object.Destroy(com.gameObject);
            }
        }

        public bool IsInCachePool(string strResPath)
        {
            if (m_dicPool.ContainsKey(strResPath))
            {
                return true;
            }

            return false;
        }


        public void SetObject(string strResPath, UnityEngine.Object obj)
        {
            // Registers a pool only when the path has none. The pool keeps a clone parked at the
            // origin, not the object passed in.
            if (!m_dicPool.ContainsKey(strResPath))
            {
                GameObjectCachPool tempPool = new GameObjectCachPool();
                obj = UnityEngine.Object.Instantiate(obj, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);

                tempPool.m_fCollidRadius = xGameObjectUtility.GetBoundRaidusAndHeight(obj as UnityEngine.GameObject, out tempPool.m_fcolliderHigh);

                UnityEngine.GameObject pgameObject = obj as UnityEngine.GameObject;
                handlePoolObj(pgameObject);

                tempPool.Push(obj);

                lock (m_dicPool)
                {
                    m_dicPool.Add(strResPath, tempPool);
                }
            }
        }

        /// <summary>
        /// Exact-match check against a fixed list of paths. A match makes pops for that path return
        /// clones of the template.
        /// </summary>
        private bool checkNeedKeepOri(string strResPath)
        {
            //强制解开的路径
            string[] arrParPath = new string[]{"Hero/Animations/jinbing1_3v3/character", 
                                                    "Hero/Animations/jinbing2_3v3/character",
                                                    "Hero/Animations/yuanbing1_3v3/character",
                                                    "Hero/Animations/yuanbing2_3v3/character",
                                                    "Hero/Animations/yuanbing2_3v3/artillery_5v5_lan",
                                                    "Hero/Animations/yuanbing2_3v3/artillery_5v5_hong"
            };
            for (int i = 0; i < arrParPath.Length; ++i)
            {
                if (strResPath.Equals(arrParPath[i]))
                {
                    return true;
                }
            }

            return false;
        }


        private UnityEngine.Object _GetObject(string strResPath, UnityEngine.Vector3 initPosition, out GameObjectCachPool pool, int ab, bool IsPool = true)
        {
            return _GetObject(strResPath, initPosition, out pool, ab, IsPool, false);
        }

        private UnityEngine.Object _LoadGameObject(string strResPath)
        {
            // Loads through CAssetManager and returns the asset's m_content, or null when no asset
            // comes back.
            CAsset bundle = Singleton<CAssetManager>.instance.GetResource(strResPath, typeof(UnityEngine.GameObject), AssetType_e.BattleScene, false, true);
            if (bundle != null)
            {
                return bundle.m_content;
            }

            return null;
        }

        //强制全新Clone一个实例，内部保存了一份原始正确数据
        private UnityEngine.Object _GetObject(string strResPath, UnityEngine.Vector3 initPosition, out GameObjectCachPool pool, int ab, bool IsPool, bool bForceKeepOri)
        {
            // Keep-original mode is on for the listed paths or when the caller forces it. It
            // cannot be turned off for a listed path.
            bool bKeepOri = false;
            if (checkNeedKeepOri(strResPath))
            {
                bKeepOri = true;
            }
            if (bForceKeepOri)
            {
                bKeepOri = true;
            }

            if (!AbMgr.AbResLoadTask.IsAbMode())
            {
                ab = 0;
            }


            UnityEngine.Object tmpObj = null;
            // A pooled hit is mapped to its path for recycling, moved to initPosition and
            // unparented. A null pop is logged and falls through to a fresh load, which replaces
            // the pool.
            if (m_dicPool.TryGetValue(strResPath, out pool))
            {
                tmpObj = pool.Pop(bKeepOri);
                if (tmpObj != null)
                {
                    lock (m_dicObjectMap)
                    {
                        m_dicObjectMap.Add(tmpObj.GetInstanceID(), strResPath);
                    }

                    UnityEngine.GameObject go = tmpObj as UnityEngine.GameObject;
                    if (go != null)
                    {
                        go.transform.position = initPosition;
                        go.transform.parent = null;
                    }

                    return tmpObj;
                }

                UnityEngine.Debug.Log("pool found obj:" + strResPath + " == null");
            }

            tmpObj = _LoadGameObject(strResPath);
            if (null == tmpObj)
            {
                return null;
            }

            // The first instance of a path is created at initPosition and moved under the pool
            // root, keeping that position.
            tmpObj = UnityEngine.Object.Instantiate(tmpObj, initPosition, UnityEngine.Quaternion.identity);
            UnityEngine.GameObject instance = tmpObj as UnityEngine.GameObject;
            handlePoolObj(instance, false);

            // With IsPool false the instance is returned unparented and unmapped, so recycling it
            // later destroys it.
            if (IsPool == false)
            {
                instance.transform.parent = null;
                return tmpObj;
            }

            //---------------
            pool = new GameObjectCachPool();
            pool.Push(tmpObj);
            pool.m_fCollidRadius = xGameObjectUtility.GetBoundRaidusAndHeight(tmpObj as UnityEngine.GameObject, out pool.m_fcolliderHigh);

            lock (m_dicPool)
            {
                if (m_dicPool.ContainsKey(strResPath))
                {
                    m_dicPool.Remove(strResPath);
                }
                m_dicPool.Add(strResPath, pool);
            }

            tmpObj = pool.Pop(bKeepOri);
            instance = tmpObj as UnityEngine.GameObject;
            // The returned object is detached from the pool root and recorded by instance ID so
            // RecycleObject can bring it back here.
            instance.transform.parent = null;

            lock (m_dicObjectMap)
            {
                m_dicObjectMap.Add(tmpObj.GetInstanceID(), strResPath);
            }

            return tmpObj;
        }
    }
}
