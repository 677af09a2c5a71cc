using System;

namespace cybeZo
{
    /// <summary>
    /// A growing array with a separate item count, so removing items keeps the buffer for reuse.
    /// </summary>
    public class TBetterList<T>
    {
        private T[] m_buffer = null;
        private int m_size = 0;

        public int Count
        {
            get { return m_size; }
        }

        public T this[int i]
        {
            get
            {
                if (i < 0 || i >= m_size)
                {
                    throw new ArgumentOutOfRangeException("i");
                }
                return m_buffer[i];
            }
            set
            {
                if (i < 0 || i >= m_size)
                {
                    throw new ArgumentOutOfRangeException("i");
                }
                m_buffer[i] = value;
            }
        }

        /// <summary>
        /// Makes room for at least Len items without adding any.
        /// </summary>
        public void EnsureSize(int Len)
        {
            if (m_buffer == null || m_buffer.Length < Len)
            {
                T[] newList = new T[Len];
                if (m_buffer != null && m_size > 0)
                {
                    Array.Copy(m_buffer, newList, m_size);
                }
                m_buffer = newList;
            }
        }

        public void Add(T item)
        {
            if (m_buffer == null || m_size == m_buffer.Length)
            {
                EnsureSize(m_buffer == null ? 32 : m_buffer.Length << 1);
            }
            m_buffer[m_size++] = item;
        }

        /// <summary>
        /// Later items move down by one.
        /// </summary>
        public void RemoveAt(int index)
        {
            if (index < 0 || index >= m_size)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            --m_size;
            if (index < m_size)
            {
                Array.Copy(m_buffer, index + 1, m_buffer, index, m_size - index);
            }
            m_buffer[m_size] = default(T);
        }

        /// <summary>
        /// Takes the last item off; default(T) when empty.
        /// </summary>
        public T Pop()
        {
            if (m_size == 0)
            {
                return default(T);
            }
            T item = m_buffer[--m_size];
            m_buffer[m_size] = default(T);
            return item;
        }

        /// <summary>
        /// Drops every item and keeps the buffer.
        /// </summary>
        public void Clear()
        {
            if (m_buffer != null)
            {
                Array.Clear(m_buffer, 0, m_size);
            }
            m_size = 0;
        }
    }
}
