namespace cybeZo
{
    /// <summary>
    /// A free list per type: AutoCreate reuses a recycled object or makes a new one, Recycle
    /// clears an object (when it is IClear) and keeps it for the next AutoCreate.
    /// </summary>
    public class TPoolClass<T>
    where T : new()
    {
        protected static TBetterList<T> _FreeList = new TBetterList<T>();

        public static T AutoCreate()
        {
            if (_FreeList.Count > 0)
            {
                return _FreeList.Pop();
            }

            return new T();
        }

        public static void Recycle(T pNode)
        {
            if (pNode != null)
            {
                IClear pClear = pNode as IClear;
                if (pClear != null)
                {
                    pClear.Clear();
                }
                _FreeList.Add(pNode);
            }
        }

        /// <summary>
        /// Recycles every item of the list and empties it; returns how many were recycled.
        /// </summary>
        public static int RecycleList(TBetterList<T> ls)
        {
            int count = ls.Count;
            for (int i = 0; i < count; ++i)
            {
                Recycle(ls[i]);
            }
            ls.Clear();
            return count;
        }

        /// <summary>
        /// Fills the free list with new objects until it holds at least Len.
        /// </summary>
        public static void EnsureSize(int Len)
        {
            _FreeList.EnsureSize(Len);
            while (_FreeList.Count < Len)
            {
                _FreeList.Add(new T());
            }
        }
    }
}
