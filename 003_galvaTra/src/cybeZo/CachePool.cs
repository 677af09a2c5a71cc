using System;
using System.Collections.Generic;

namespace cybeZo
{
    /// <summary>
    /// Pool of stopped instances of one kind. The first instance pushed is kept as the template:
    /// when the pool is empty, Pop hands out a clone of it, so a pool never runs dry.
    /// </summary>
    public class CachePool<T> : IDisposable where T : class, IClone<T>, IDisposable
    {
        private T m_template = null;
        private Stack<T> m_freeList = new Stack<T>();

        public void Push(T obj)
        {
            if (obj == null)
            {
                return;
            }
            if (m_template == null)
            {
                m_template = obj;
            }
            m_freeList.Push(obj);
        }

        /// <summary>
        /// Returns null only when nothing was ever pushed.
        /// </summary>
        public T Pop()
        {
            if (m_freeList.Count > 0)
            {
                return m_freeList.Pop();
            }
            if (m_template == null)
            {
                return null;
            }
            return m_template.Clone();
        }

        public void Dispose()
        {
            while (m_freeList.Count > 0)
            {
                m_freeList.Pop().Dispose();
            }
            m_template = null;
        }
    }
}
