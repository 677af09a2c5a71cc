/*
 * Keeps a set of creatures of one type in two places: a list that fixes the update order and a
 * dictionary keyed by InstanceID for lookup. AddCharactor puts a creature into both and rejects an
 * ID that is already present. RemoveCharactor only queues a creature, and the next Update drains
 * that queue: it fires the remove callback, disposes each queued creature and drops it from both
 * containers, then updates the rest. Until then a queued creature can still be found, is still
 * listed and updated by FixUpdate, and its ID cannot be added again.
 */
using System.Collections.Generic;
namespace galvaTra.Charactor
{
    ///生物管理器//

    public class CharactorManager<T> : System.IDisposable where T : Charactor
    {
        /// <summary>
        ///  <returns>The charactor count.</returns>
        /// </summary>
        /// <value>The charactor count.</value>
        public int CharactorCount { get { return m_listCharactors.Count; } }

        public CharactorManager() {
            m_listCharactors = new List<T>();
            m_removeCharactor = new List<T>();
            m_dicCharactors = new Dictionary<int, Charactor>();
        }

            /// <summary>
            /// 清除内容
            /// </summary>
        public virtual void Dispose()
        {
            // Queued creatures are disposed first and taken out of the list, so the loop below
            // doesn't dispose them a second time; the remove callback is not fired on this path.
            if (m_removeCharactor.Count > 0)
            {
                for (int i = 0; i < m_removeCharactor.Count; i++)
                {
                    m_listCharactors.Remove(m_removeCharactor[i]);
                    T charactor = m_removeCharactor[i];
                    charactor.Dispose(true);
                }
                m_removeCharactor.Clear();
            }

            for (int i = 0; i < m_listCharactors.Count; i++)
            {
                T charactor = m_listCharactors[i];
                charactor.Dispose(true);
            }
            m_listCharactors.Clear();
            // Until this line the dictionary still held the queued creatures, because the first
            // loop takes them out of the list only.
            m_dicCharactors.Clear();
        }
            /// <summary>
            /// 生物管理器的播放逻辑方法
            /// </summary>
        public virtual void Update(float fTime, float fElapseTime)
        {
            // The queue is drained before the update loop. A creature removed during this frame's
            // updates is therefore updated for the rest of the frame and disposed at the start of
            // the next Update. The callback runs before Dispose, so it still sees a live creature.
            for (int i = 0; i < m_removeCharactor.Count; i++)
            {
                T charactor = m_removeCharactor[i];

                if (m_CallBackRemoveActor != null)
                {
                    m_CallBackRemoveActor(charactor);
                }
                charactor.Dispose(true);
                // A creature is queued at most once, so it is disposed once here.
                m_dicCharactors.Remove(charactor.InstanceID);
                m_listCharactors.Remove(charactor);
            }
            m_removeCharactor.Clear();

            for (int i = 0; i < m_listCharactors.Count; i++)
            {
                T charactor = m_listCharactors[i];
                charactor.Update(fTime, fElapseTime);
            }
        }
            /// <summary>
            /// 播放逻辑循环
            /// </summary>
            public virtual void FixUpdate(float fTime, float fElapseTime)
            {
            for (int i = 0; i < m_listCharactors.Count; i++)
            {
                T charactor = m_listCharactors[i];
                charactor.FixUpdate(fTime, fElapseTime);
            }

        }

        /// <summary>
        /// 查找一个生物对象
        /// </summary>
        /// <returns>成功则返回生物对象，否未 null</returns>
        /// <param name="InstanceID">Instance I.</param>
        public T FindCharactor(int InstanceID)
        {
            Charactor charactor = null;
            if (m_dicCharactors.TryGetValue(InstanceID, out charactor))
            {
                // Entries come only from AddCharactor, which takes a T, so this cast succeeds.
                return (T)charactor;
            }

            return null;
        }

        /// <summary>
        /// 导出查找到的列表
        /// </summary>
        /// <param name="fun">筛选委托</param>
        /// 

        public delegate bool TActorFilterFun(T _object);
        /// <summary>
        /// Appends to findList without clearing it and keeps list order. A creature with no
        /// transform or no staticData is skipped before the filter is asked.
        /// </summary>
        public void GetActorByFilterFun(TActorFilterFun fun, List<T> findList)
        {
            List<T>.Enumerator i = m_listCharactors.GetEnumerator();
            while (i.MoveNext())
            {
                T charactor = i.Current;

                if (charactor.transform == null)
                    continue;
                if (charactor.staticData == null)
                    continue;
                if (fun(charactor))
                {
                    findList.Add(charactor);
                }
            }
        }

        public void GetActorByFilterFunRandom(TActorFilterFun fun, List<T> findList)
        {
            List<T>.Enumerator i = m_listCharactors.GetEnumerator();
            List<T> tempList = new List<T>();
            while (i.MoveNext())
            {
                T charactor = i.Current;

                if (charactor.transform == null)
                    continue;
                if (charactor.staticData == null)
                    continue;
                if (fun(charactor))
                {
                    tempList.Add(charactor);
                }
            }

            RandomSortList<T>(tempList, findList);
        }

        /// <summary>
        /// Clears ListTC, then inserts each non-null item of ListTS at a random index from 0 to the
        /// current count, which shuffles them. For A, B, C: Next(1)=0 gives [A], Next(2)=0 gives
        /// [B, A], Next(3)=2 gives [B, A, C]. ListTS is left unchanged, and the returned list is
        /// ListTC itself.
        /// </summary>
        public List<T0> RandomSortList<T0>(List<T0> ListTS, List<T0> ListTC)
        {
            ListTC.Clear();
            System.Random random = new System.Random();
            foreach (T0 item in ListTS)
            {
                if (item != null)
                    ListTC.Insert(random.Next(ListTC.Count + 1), item);
            }
            return ListTC;
        }


        /// <summary>
        /// Unlike the filter methods, this clears findList first. It also includes creatures still
        /// waiting in the removal queue.
        /// </summary>
        public void GetAllCharactors(List<T> findList)
        {
            findList.Clear();

            for (int i = 0; i < m_listCharactors.Count; i++)
            {
                findList.Add(m_listCharactors[i]);
            }
        }

        /// <summary>
        ///  执行所有生物
        /// </summary>
        public void ImplFunForEachCharactor(System.Action<T> fun)
        {
            // The count is read again on each pass, so a creature added by fun is visited too.
            // Removal through RemoveCharactor only queues, so entries don't shift during the loop.
            for (int i = 0; i < m_listCharactors.Count; i++)
            {
                fun(m_listCharactors[i]);
            }
        }

        public int GetNumberActor()
        {
            return m_listCharactors.Count;
        }

        public bool AddCharactor(T charactor)
        {
            // A duplicate InstanceID returns false and leaves both containers unchanged. This
            // check also keeps Dictionary.Add below from throwing on a repeated key.
            T addTarget = FindCharactor(charactor.InstanceID);
            if (addTarget != null)
            {
                return false;
            }

            m_listCharactors.Add(charactor);
            m_dicCharactors.Add(charactor.InstanceID, charactor);

            if (m_CallBackAddActor != null)
            {
                m_CallBackAddActor(charactor);
            }
            return true;
        }

        public void RemoveCharactor(int instanceID)
        {
            T delTarget = FindCharactor(instanceID);

            if (delTarget == null)
                return;

            RemoveCharactor(delTarget);
        }

        public void RemoveCharactor(T charactor)
        {
            if (charactor == null)
                return;

            // Nothing leaves the containers here, and a null or already queued creature is
            // ignored.
            if (!m_removeCharactor.Contains(charactor))
                m_removeCharactor.Add(charactor);
        }

        /// <summary>
        /// Nothing in this class assigns these callbacks, so by default adding and removing send no
        /// notification. The add callback runs after the creature is already in both containers.
        /// </summary>
        protected System.Action<T> m_CallBackAddActor = null;
        protected System.Action<T> m_CallBackRemoveActor = null;

        /// <summary>
        /// Values are typed as the base Charactor, although only T instances are stored.
        /// </summary>
        protected Dictionary<int, Charactor> m_dicCharactors;
        protected List<T> m_listCharactors;
        protected List<T> m_removeCharactor = null;
    }
}
