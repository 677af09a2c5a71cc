namespace cybeZo
{
    /// <summary>
    /// RecycleInit takes no arguments, so any state it restores must be held by the object.
    /// </summary>
    public interface IRecycle
    {
        /// <summary>
        /// 回收执行的回调函数
        /// </summary>
        void RecycleInit();
    }
}
