namespace cybeZo
{
    /// <summary>
    /// This is not System.IDisposable, so a using statement cannot dispose these objects.
    /// </summary>
    public interface IDisposable2
    {
        /// <summary>
        /// 销毁
        /// </summary>
        /// <param name="bShouldRecycle">由于LUA中无法回收所以为了方便利用将自动设置回收函数为成员变量</param>
        void Dispose(bool bShouldRecycle);
    }
}
