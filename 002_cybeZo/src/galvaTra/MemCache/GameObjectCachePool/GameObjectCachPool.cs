/*
 * Caches instances of one resource in two lists: idle objects ready to hand out, and objects
 * already handed out. Push moves an object back to the idle list while the total stays under
 * capacity. Pop takes from the idle list, or clones an existing object when no idle one is left.
 * Element 0 serves as the template for clones, and WashSome destroys every entry but the first of
 * each list.
 */
using System;
using System.Collections.Generic;
using cybeZo;
using cybeZo.Helper;

namespace galvaTra.MemCache.GameObjectCachePool
{
    public class GameObjectCachPool : IDisposable
    {
        private List<UnityEngine.Object> m_listPool;
        private List<UnityEngine.Object> m_listPoolUsed;

        /// <summary>
        /// The manager fills these from the object's bounds. This class does not read them.
        /// </summary>
        public float m_fCollidRadius = 1.0f;
        public float m_fcolliderHigh = 0.0f;

        //默认池大小
        private int m_capacity = 16;

        public GameObjectCachPool()
        {
            m_listPool = new List<UnityEngine.Object>();
            m_listPoolUsed = new List<UnityEngine.Object>();
        }

        //PoolCount
        public int Count
        {
            get { return m_listPool.Count; }
        }

        //池大小
        public int Capacity
        {
            get { return m_capacity; }
            set { m_capacity = value; }
        }

        /// <summary>
        /// The object leaves the used list first, so a returned object is counted once. For
        /// example, with capacity 16, 10 idle and 5 used, one new object fits and a second is
        /// refused. A refused object is still dropped from the used list.
        /// </summary>
        public bool Push(UnityEngine.Object content)
        {
            if (null != content &&
                m_listPoolUsed.Contains(content))
            {
                m_listPoolUsed.Remove(content);
            }

            if (null != content &&
                m_listPool.Count + m_listPoolUsed.Count < m_capacity)
            {
                m_listPool.Add(content);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Hands out the idle object with the highest index and drops null entries along the way.
        /// With bKeepOri the loop stops above index 0, so the template stays idle and a clone of it
        /// is returned instead.
        /// </summary>
        public UnityEngine.Object Pop(bool bKeepOri = false)
        {
            if (m_listPool.Count < 1 && m_listPoolUsed.Count < 1)
            {
                return null;
            }

            {
                //优先从Pool中提取
                int nPoolCount = m_listPool.Count;

                int nPoolStart = 0;
                int nPoolEnd = 0;
                if (bKeepOri)
                {
                    nPoolStart = 1;
                    nPoolEnd = 1;
                }

                if (nPoolCount > nPoolStart)
                {
                    for (int i = nPoolCount - 1; i >= nPoolEnd; --i)
                    {

                        UnityEngine.Object tempObject = m_listPool[i];
                        m_listPool.RemoveAt(i);
                        if (tempObject != null)
                        {
                            m_listPoolUsed.Add(tempObject);
                            return tempObject;
                        }
                        else
                        {
                            UnityEngine.Debug.LogError("error del pool obj,please check it!!!!");
                        }
                    }
                }
            }

            // Reached when no idle object beyond the template remains. The clone gets the
            // template's data through ResetOriginData and is tracked as used.
            if (bKeepOri && m_listPool.Count > 0)
            {
                UnityEngine.Object oriObject = UnityEngine.Object.Instantiate(m_listPool[0]);
                ResetData(oriObject, m_listPool[0]);
                m_listPoolUsed.Add(oriObject);
                return oriObject;
            }

            //使用UsedPool中的对象
            if (m_listPoolUsed.Count > 0)
            {
                // With nothing idle, null or destroyed entries at the head of the used list are
                // dropped and the first live one is cloned. The used list grows with no capacity
                // check.
                while (m_listPoolUsed.Count > 0 &&
                    m_listPoolUsed[0] == null)
                {
                    m_listPoolUsed.RemoveAt(0);
                    UnityEngine.Debug.Log("error: m_listPoolUsed[0] == null");
                }

                if (m_listPoolUsed.Count > 0)
                {
                    UnityEngine.Object poolObject = UnityEngine.Object.Instantiate(m_listPoolUsed[0]);
                    ResetData(poolObject, m_listPoolUsed[0]);
                    m_listPoolUsed.Add(poolObject);
                    return poolObject;
                }
            }

            UnityEngine.Debug.LogError("error: not found res in pool");
            return null;
        }

        //相关数据的非完全复制
        private void ResetData(UnityEngine.Object gameObject, UnityEngine.Object pgameObject)
        {
            if (gameObject == null)
            {
                return;
            }

            // Only GameObjects get the message, with the source object as the argument. A missing
            // receiver is ignored.
            if (gameObject is UnityEngine.GameObject)
            {
                UnityEngine.GameObject go = gameObject as UnityEngine.GameObject;
                go.SendMessage("ResetOriginData", pgameObject, UnityEngine.SendMessageOptions.DontRequireReceiver);
            }
        }

        /// <summary>
        /// Only GameObject entries are destroyed; any other object is just dropped from the lists.
        /// </summary>
        public void Dispose()
        {
            for (int i = 0; i < m_listPool.Count; ++i)
            {
                if (m_listPool[i] is UnityEngine.GameObject)
                {
                    UnityEngine.Object.Destroy(m_listPool[i]);
                }
                m_listPool[i] = null;
            }

            m_listPool.Clear();

            for (int i = 0; i < m_listPoolUsed.Count; ++i)
            {
                if (m_listPoolUsed[i] is UnityEngine.GameObject)
                {
                    UnityEngine.Object.Destroy(m_listPoolUsed[i]);
                }
                m_listPoolUsed[i] = null;
            }
            m_listPoolUsed.Clear();
        }

        //回收一定的量，返回回收的数量
        public int WashSome()
        {
            // Keeps element 0 of each list and returns how many objects were destroyed. The idle
            // extras are destroyed. Among the used extras, the first live GameObject decides: if
            // it is tagged Player, none are destroyed, only forgotten. For example, 4 idle and 3
            // non-player used objects give 3 + 2 = 5.
            int nCount = 0;
            int nEnd = 0;
            for (nEnd = 1; nEnd < m_listPool.Count; nEnd++)
            {
                if (m_listPool[nEnd] is UnityEngine.GameObject)
                {
                    UnityEngine.Object.Destroy(m_listPool[nEnd]);
                    ++nCount;
                }
                m_listPool[nEnd] = null;
            }
            int nRemoveCount = m_listPool.Count - 1;
            if (nRemoveCount > 0)
            {
                m_listPool.RemoveRange(1, nRemoveCount);
            }

            //---------------
            //0:未判定 1:非角色池 -1:角色池
            int nPoolType = 0;
            for (int nUsedPoolIndex = 1; nUsedPoolIndex < m_listPoolUsed.Count; nUsedPoolIndex++)
            {
                if (m_listPoolUsed[nUsedPoolIndex] is UnityEngine.GameObject)
                {
                    UnityEngine.GameObject cur = m_listPoolUsed[nUsedPoolIndex] as UnityEngine.GameObject;
                    if (cur != null && nPoolType >= 0)
                    {
                        if (nPoolType == 0)
                        {
                            nPoolType = cur.tag.Equals("Player") ? -1 : 1;
                        }
                        if (nPoolType != -1)
                        {
                            UnityEngine.Object.Destroy(m_listPoolUsed[nUsedPoolIndex]);
                            ++nCount;
                        }
                    }
                }
                m_listPoolUsed[nUsedPoolIndex] = null;
            }
            nRemoveCount = m_listPoolUsed.Count - 1;
            if (nRemoveCount > 0)
            {
                m_listPoolUsed.RemoveRange(1, nRemoveCount);
            }

            return nCount;
        }

        /// <summary>
        /// Prefers the first idle entry, which is the object Pop clones in keep-original mode.
        /// </summary>
        public UnityEngine.Object GetTemplate()
        {
            if (m_listPool.Count < 1 && m_listPoolUsed.Count < 1)
            {
                return null;
            }
            else
            {
                if (m_listPool.Count > 0)
                {
                    return m_listPool[0];
                }
                else
                {
                    return m_listPoolUsed[0];
                }
            }
        }
    }
}
