namespace cybeZo
{
    /// <summary>
    /// Implementations must deep-copy every element, so changing the clone leaves the source
    /// unchanged.
    /// </summary>
    public interface IClone<T>
    {
        /// <summary>
        /// 表示<c>深度克隆</c>全部元素
        /// </summary>
        /// <returns></returns>
        T Clone();
    }

}
